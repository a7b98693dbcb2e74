/*
 * Base action asset: Action writes every newValue pair into GameState through ChangeState and
 * returns true; subclasses add effects on top. POIElement reads ActionUIItem and requirements.
 */
using UnityEngine;

public class POIAction : ScriptableObject
{
    public GameObject ActionUIItem;
    public POIState[] requirements;
    public POIState[] newValue;

    public virtual bool Action() //Creating new polymorphic actions that extend this class
    {
        Debug.Log("Setting up new values based on action:");

        // Set states
        foreach (POIState valueState in newValue)
        {
            Debug.Log("New value: " + valueState.key + " -> " + valueState.value);
            GameState.ChangeState(valueState);
        }
        return true;
    }
}
