using UnityEngine;

[CreateAssetMenu(menuName = "Action/Put")]
public class POIPut : POIAction
{
    public string inventoryItem;
    public string actionKey;
    public string requirementToSet;
    public bool requirementValue;

    public override bool Action()
    {
        // The base check must pass before any item is used up.
        if (!base.Action())
        {
            return false;
        }

        int count = GameState.InventoryCount(inventoryItem);
        Debug.Log("Inventory has " + count + " " + inventoryItem + "(s) left");

        // An empty inventory fails without triggering anything.
        if (count < 1)
        {
            return false;
        }

        GameState.RemoveInventory(inventoryItem);
        // Unlike Take and Use, this lookup also returns inactive objects, which a matching target may
        // show, and assets, which lie in no scene and are skipped.
        Object[] targets = Resources.FindObjectsOfTypeAll(typeof(POIActionTarget));
        Debug.Log("Found " + targets.Length + " Action Targets");
        foreach (Object item in targets)
        {
            POIActionTarget target = (POIActionTarget)item;
            if (target.gameObject.scene.IsValid() && target.GetKey() == actionKey)
            {
                Debug.Log("Starting action from object: " + item.name);
                target.Action();
            }
        }

        // count was read before the removal, so 1 here means the last item has just been placed
        // and the requirement is set to requirementValue.
        if (count == 1)
        {
            Debug.Log("One item left: " + inventoryItem);

            GameState.ChangeState(new POIState() { key = requirementToSet, value = requirementValue });
        }

        return true;
    }
}
