/*
 * Removes the object once it is taken and can also show a message.
 */
using UnityEngine;

public class TakeActionTarget : POIActionTarget
{
    public string key;
    public string message;

    public override string GetKey()
    {
        return key;
    }

    public override void Action()
    {
        // Destroy takes effect at the end of the frame, so the message below is still shown.
        Destroy(gameObject);

        if (!string.IsNullOrEmpty(message))
        {
            TopController.ShowMessage(message);
        }
    }
}
