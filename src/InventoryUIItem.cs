/*
 * Unity component that passes its inspector-set description to TopController.ShowMessage whenever
 * ShowItem is called.
 */
using UnityEngine;

public class InventoryUIItem : MonoBehaviour {


    public string key;
    [TextArea]
    public string itemDescription;

    public void ShowItem() {
        TopController.ShowMessage(itemDescription);
    }



}
