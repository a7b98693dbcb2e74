/*
 * Adds an item to the inventory and fires every active action target whose key matches actionKey.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Action/Take")]
public class POITake : POIAction
{
    public string actionKey = "KnifeActionTarget";
    public string inventoryKey = "knife";

    public override bool Action()
    {
        if (!base.Action())
        {
            return false;
        }

        GameState.AddInventory(inventoryKey);
        // FindObjectsOfType returns only active scene objects, so hidden targets are not
        // triggered; true is returned even when no target matches.
        Object[] targets = Object.FindObjectsOfType(typeof(POIActionTarget));
        foreach (Object item in targets)
        {
            POIActionTarget target = (POIActionTarget)item;
            if(target.GetKey() == actionKey)
            {
                target.Action();
            }
        }
        return true;
    }
}
