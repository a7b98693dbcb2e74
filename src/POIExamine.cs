/*
 * Examine action: applies the base state changes and, only if they return true, logs examineText
 * and shows it through TopController.ShowMessage.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Action/Examine")]
public class POIExamine : POIAction
{
    [TextArea(5,10)]
    public string examineText;

    public override bool Action()
    {
        if (!base.Action())
        {
            return false;
        }

        Debug.Log(examineText);
        TopController.ShowMessage(examineText);

        return true;
    }
}
