/*
 * Action hides unconnectedWire and shows connectedWire; GetKey reports the key field, which
 * defaults to ConnectWireToTerminal.
 */
using UnityEngine;

public class ConnectWireToTerminal : POIActionTarget
{
    public GameObject unconnectedWire;
    public GameObject connectedWire;

    public string key = "ConnectWireToTerminal";

    public override void Action()
    {
        unconnectedWire.SetActive(false);
        connectedWire.SetActive(true);
    }

    public override string GetKey()
    {
        return key;
    }
}
