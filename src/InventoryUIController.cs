/*
 * Shows the inventory as UI objects under this transform, created from inventoryUIPrefabs by key
 * and destroyed by key. The static entry points go through Instance, which Awake sets.
 */
using UnityEngine;

public class InventoryUIController : MonoBehaviour
{
    public static InventoryUIController Instance;

    public InventoryUIItem[] inventoryUIPrefabs;

    public static void AddInventoryItem(string inventoryKey)
    {
        // Every prefab whose key matches is instantiated, so two prefabs sharing a key give two
        // items, and an unknown key adds nothing.
        foreach (InventoryUIItem inventoryUiItemPrefab in Instance.inventoryUIPrefabs)
        {
            if (inventoryUiItemPrefab.key == inventoryKey)
            {
                Instantiate(inventoryUiItemPrefab,Instance.transform);
            }
        }
    }

    void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    internal static void RemoveInventoryItem(string inventoryKey)
    {
        InventoryUIItem[] inventoryItems = Instance.GetComponentsInChildren<InventoryUIItem>();
        for (int i = 0; i < inventoryItems.Length; i++)
        {
            if (inventoryItems[i].key == inventoryKey)
            {
                Debug.Log("Found key in inventoryUI: " + inventoryKey);
                // DestroyImmediate removes the child at once, so a second call in the same frame
                // cannot find it again; only the first match is removed.
                DestroyImmediate(inventoryItems[i].gameObject);
                return;
            }
        }
    }
}
