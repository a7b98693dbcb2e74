/*
 * Action flips this GameObject from active in the hierarchy to inactive, or back; GetKey returns
 * the inspector key.
 */
using UnityEngine;

public class POIActionEnableDisable : POIActionTarget
{
    public string key;

    public override void Action()
    {
        Debug.Log("Enable / Disable: " + name);
        gameObject.SetActive(!gameObject.activeInHierarchy);
    }

    public override string GetKey()
    {
        return key;
    }
}
