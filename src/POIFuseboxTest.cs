/*
 * Runs a timed fusebox check when a matching action triggers this target. Action starts the Test
 * coroutine, which marks testing in GameState, lights a test lamp and then runs five checks one
 * after another. Each check lights its own lamp and asks GameState about one or more fuse or
 * connection states. A failed check clears the shared testOK flag but does not stop the later
 * checks. At the end all lamps go dark, and only a run where every check passed stores TestOK as
 * true and plays the clip before testing is marked over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class POIFuseboxTest : POIActionTarget
{
    /// <summary>
    /// Needs at least five entries, because Test1 to Test5 use indexes 0 to 4.
    /// </summary>
    public GameObject[] lights;
    public GameObject test;
    public Material lightOn;
    public Material lightOff;

    public Material testOn;
    public Material testOff;

    /// <summary>
    /// Reset to true at the start of each run and cleared by any failed check; it is read once,
    /// after all five checks.
    /// </summary>
    public bool testOK;

    public AudioSource audioSource;

    public AudioClip audioClip;

    //key IS IMPORTANT!
    public string key = "FuseboxTest";

	//Code is run when a player performs the requirements for this test
	public override void Action()
	{
        // Fetched before the coroutine starts, because Test plays the success clip through it.
        audioSource = GetComponent<AudioSource>();
        Debug.Log("Starting test");
        StartCoroutine(Test());
    }


	public override string GetKey()
	{
		return key;
	}


    /// <summary>
    /// Lamp 0 passes when GameState.CheckState accepts Fuse1 = true: it blinks off for 0.5 s and
    /// then stays on for 1.5 s, so a pass takes 2.5 s and a fail takes 1 s.
    /// </summary>
    IEnumerator Test1()
    {

        lights[0].GetComponent<Renderer>().material = lightOn;
        yield return new WaitForSeconds(0.5f);
        if (GameState.CheckState(new POIState() { key = "Fuse1", value = true }))
        {
            lights[0].GetComponent<Renderer>().material = lightOff;
            yield return new WaitForSeconds(0.5f);
            lights[0].GetComponent<Renderer>().material = lightOn;
            yield return new WaitForSeconds(1.5f);
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
            lights[0].GetComponent<Renderer>().material = lightOff;
            testOK = false;
        }
    }

    IEnumerator Test2()
    {
        lights[1].GetComponent<Renderer>().material = lightOn;
        yield return new WaitForSeconds(0.5f);
        if (GameState.CheckState(new POIState() { key = "EC1", value = true }))
        {
            lights[1].GetComponent<Renderer>().material = lightOff;
            yield return new WaitForSeconds(0.5f);
            lights[1].GetComponent<Renderer>().material = lightOn;
            yield return new WaitForSeconds(1.5f);
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
            lights[1].GetComponent<Renderer>().material = lightOff;
            testOK = false;
        }
    }

    IEnumerator Test3()
    {
        lights[2].GetComponent<Renderer>().material = lightOn;
        yield return new WaitForSeconds(0.5f);
        if (GameState.CheckState(new POIState() { key = "Fuse2", value = true }))
        {
            // Both Fuse2 and EC2 must match; if either fails, control falls through to the shared
            // fail path below.
            if (GameState.CheckState(new POIState() { key = "EC2", value = true }))
            {
                lights[2].GetComponent<Renderer>().material = lightOff;
                yield return new WaitForSeconds(0.5f);
                lights[2].GetComponent<Renderer>().material = lightOn;
                yield return new WaitForSeconds(1.5f);
                yield break;
            }
        }
        yield return new WaitForSeconds(0.5f);
        lights[2].GetComponent<Renderer>().material = lightOff;
        testOK = false;
    }

    IEnumerator Test4()
    {
        lights[3].GetComponent<Renderer>().material = lightOn;
        yield return new WaitForSeconds(0.5f);
        if (GameState.CheckState(new POIState() { key = "Fuse3", value = true }))
        {
            if (GameState.CheckState(new POIState() { key = "EC3", value = true }))
            {
                // Unlike the other checks, this one expects EC4 to be false.
                if (GameState.CheckState(new POIState() { key = "EC4", value = false }))
                {
                    lights[3].GetComponent<Renderer>().material = lightOff;
                    yield return new WaitForSeconds(0.5f);
                    lights[3].GetComponent<Renderer>().material = lightOn;
                    yield return new WaitForSeconds(1.5f);
                    yield break;
                }
            }
        }
        yield return new WaitForSeconds(0.5f);
        lights[3].GetComponent<Renderer>().material = lightOff;
        testOK = false;
    }

    IEnumerator Test5()
    {
        lights[4].GetComponent<Renderer>().material = lightOn;
        yield return new WaitForSeconds(0.5f);
        if (GameState.CheckState(new POIState() { key = "WireConnectedAndTightened", value = true }))
        {
            lights[4].GetComponent<Renderer>().material = lightOff;
            yield return new WaitForSeconds(0.5f);
            lights[4].GetComponent<Renderer>().material = lightOn;
            yield return new WaitForSeconds(1.5f);
        }
        else
        {
            // Here the lamp goes off before the wait, the reverse of the order in the other fail
            // paths.
            lights[4].GetComponent<Renderer>().material = lightOff;
            yield return new WaitForSeconds(0.5f);
            testOK = false;
        }
    }

    IEnumerator Test()
    {
        // TestOK is cleared first so that a pass from an earlier run does not carry into this one.
        GameState.ChangeState(new POIState() { key = "TestOK", value = false });
        testOK = true;
        GameState.ChangeState(new POIState() { key = "FuseboxTesting", value = true });
        test.GetComponent<Renderer>().material = testOn;
        // Yielding each nested coroutine runs the checks strictly in order; when all pass they
        // take 5 × 2.5 = 12.5 s.
        yield return Test1();
        yield return Test2();
        yield return Test3();
        yield return Test4();
        yield return Test5();
        test.GetComponent<Renderer>().material = testOff;
        foreach (GameObject item in lights)
        {
            item.GetComponent<Renderer>().material = lightOff;
        }
        if (testOK)
        {
            GameState.ChangeState(new POIState() { key = "TestOK", value = testOK });
            audioSource.PlayOneShot(audioClip);
            // Keeps FuseboxTesting true for 8 s while the success clip plays; a failed run clears
            // it at once.
            yield return new WaitForSeconds(8f);
        }
        GameState.ChangeState(new POIState() { key = "FuseboxTesting", value = false });
    }
}
