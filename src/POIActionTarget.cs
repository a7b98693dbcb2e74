/*
 * Base for scene objects that expose a key and an Action.
 */
using UnityEngine;

public abstract class POIActionTarget : MonoBehaviour
{
    public abstract string GetKey();

    public abstract void Action();
}
