/*
 * Action plays the attached AudioSource and swaps the intact mattress object for the cut one; the
 * key is fixed to MattressCut. Start caches the AudioSource, so Action needs Start to have run.
 */
using UnityEngine;

public class MattressCutAction : POIActionTarget
{
    public GameObject mattress;
    public GameObject mattressCut;

    private string key = "MattressCut";

    private AudioSource audioSource;

    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public override void Action()
    {
        Debug.Log("Tearing mattress");
        audioSource.Play();
        mattress.SetActive(false);
        mattressCut.SetActive(true);
    }

    public override string GetKey()
    {
        return key;
    }
}
