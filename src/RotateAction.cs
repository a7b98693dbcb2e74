/*
 * Action target that fires the animator's Rotate trigger when its actionKey is matched.
 */
using UnityEngine;

public class RotateAction : POIActionTarget
{
    public Transform startRotation;
    public Transform endRotation;

    public Animator animator;

    public string actionKey;
    public override void Action()
    {
        Debug.Log("Action in " + name);
        animator.SetTrigger("Rotate");
    }

    public override string GetKey()
    {
        return actionKey;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Replaces any Animator assigned in the inspector with this object's own Animator.
        animator = GetComponent<Animator>();
    }
}
