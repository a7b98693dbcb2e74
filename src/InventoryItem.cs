/*
 * Asset pairing an inventory key with a texture and a GameObject.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Inventory/Item")]
public class InventoryItem : ScriptableObject
{
    public Texture2D sprite;
    public GameObject gameObject;
    public string key;
}
