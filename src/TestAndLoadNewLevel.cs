/*
 * Opens a door for the fixed key opendoor and then returns to the main menu scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TestAndLoadNewLevel : POIActionTarget
{
    public Animator animator;
    string key = "opendoor";
    public override void Action()
    {
        animator = GetComponent<Animator>();
        animator.SetTrigger("Rotate");
        StartCoroutine(TheEnd());
    }
    IEnumerator TheEnd()
    {
        // Gives the Rotate animation five seconds to play before the scene is replaced.
        yield return new WaitForSeconds(5f);
        SceneManager.LoadScene("Mainmenu");
    }
    public override string GetKey()
    {
        return key;
    }
}
