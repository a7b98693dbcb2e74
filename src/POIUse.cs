/*
 * Fires every active action target whose key equals actionKey, without changing the inventory.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Action/Use")]
public class POIUse : POIAction
{
    public string actionKey;

    public override bool Action()
    {
        // If the base POIAction check returns false, the action stops before any target runs.
        if (!base.Action())
        {
            return false;
        }

        Object[] targets = Object.FindObjectsOfType(typeof(POIActionTarget));
        foreach (Object item in targets)
        {
            POIActionTarget target = (POIActionTarget)item;
            if (target.GetKey() == actionKey)
            {
                target.Action();
            }
        }

        Debug.Log("Action: " + this);

        return true;
    }
}
