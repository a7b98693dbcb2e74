/*
 * Holds the level's progress in a State reached through the static Instance, and stores it as XML
 * in state.dat under the persistent data path. Start loads that file and falls back to NewGame,
 * which builds a fresh State from the player's transform and saves at once; pausing the
 * application saves again. Inventory changes go to the inventory UI first and then to the list,
 * and POI flags are upserted and queried by key. The static members dereference Instance.state, so
 * they need Awake and Start to have run, and saving or loading needs MovementController.Instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class GameState : MonoBehaviour
{
    public State state = null;

    public static GameState Instance;

    void Awake()
    {
        Instance = this;
    }

    public static int InventoryCount(string inventoryKey)
    {
        // Inventory is a list of keys that may repeat, so two entries of the same key give 2.
        return Instance.state.inventory.Where(s => s == inventoryKey).Count();
    }

    public static void AddInventory(string inventoryKey)
    {
        InventoryUIController.AddInventoryItem(inventoryKey);
        Instance.state.inventory.Add(inventoryKey);
    }

    // Start is called before the first frame update
    void Start()
    {
        try
        {
            LoadGame();
        }
        catch
        {
            // Any exception from LoadGame, whether no file or unreadable XML, starts a new game
            // and overwrites the save.
            NewGame();
        }
    }

    internal static void RemoveInventory(string inventoryItem)
    {
        Debug.Log("Removing: " + inventoryItem);

        InventoryUIController.RemoveInventoryItem(inventoryItem);
        // List.Remove drops only the first match, so one copy of a repeated key goes per call,
        // matching the single UI item removed.
        Instance.state.inventory.Remove(inventoryItem);
    }

    public void SetQuality(int level)
    {
        QualitySettings.SetQualityLevel(level, true);
        // The settings box is closed after the level is applied.
        TopController.Instance.settingsBox.SetActive(false);
    }

    /// <summary>
    /// Upserts by key: an existing entry's value is overwritten, otherwise a copy of the passed
    /// object is stored, so a later change leaves the caller's object as it was. Single throws if
    /// the key appears twice.
    /// </summary>
    public static void ChangeState(POIState state)
    {
        Debug.Log("Changing state: " + state);
        if (Instance.state.POIState.Any(s => s.key == state.key))
        {
            POIState existingState = Instance.state.POIState.Single(s => s.key == state.key);
            existingState.value = state.value;
        }
        else
        {
            Instance.state.POIState.Add(new POIState() { key = state.key, value = state.value });
        }
    }

    private void OnApplicationFocus(bool hasFocus)
    {
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            SaveGame();
        }
    }

    /// <summary>
    /// A key with no entry counts as false: with no door entry, a requirement {door, false} returns
    /// true and {door, true} returns false.
    /// </summary>
    internal static bool CheckState(POIState state)
    {
        // If state for key exists
        if (Instance.state.POIState.Any(s => s.key == state.key))
        {
            if (Instance.state.POIState.Single(s => s.key == state.key).value == state.value)
            {
                return true;
            }
        }
        else
        {
            // Not in list, but required to be false, return true
            if (!state.value)
            {
                return true;
            }
        }

        return false;
    }

    public static void SaveGame()
    {
        // The player's current transform is copied in so the save restores where the agent stands.
        Instance.state.position = MovementController.Instance.transform.position;
        Instance.state.rotation = MovementController.Instance.transform.rotation;

        XmlSerializer xmlSerializer = new XmlSerializer(typeof(State));

        // File.Create truncates any earlier save.
        FileStream fs = File.Create(Application.persistentDataPath + "/state.dat");
        xmlSerializer.Serialize(fs, Instance.state);
        fs.Close();

        Debug.Log("Game saved");
    }

    public static void LoadGame()
    {
        XmlSerializer xmlSerializer = new XmlSerializer(typeof(State));
        // FileMode.Open throws when no save exists.
        // The using declaration closes the file also when the save cannot be read.
        using FileStream fs = new FileStream(Application.persistentDataPath + "/state.dat", FileMode.Open);

        Instance.state = xmlSerializer.Deserialize(fs) as State;

        Debug.Log("Game loaded");

        // The saved transform is applied to the player after the state is replaced.
        MovementController.Instance.transform.position = Instance.state.position;
        MovementController.Instance.transform.rotation = Instance.state.rotation;
    }

    public static void NewGame()
    {
        // A fresh State starts with empty flag and inventory lists.
        Instance.state = new State();
        Instance.state.position = MovementController.Instance.transform.position;
        Instance.state.rotation = MovementController.Instance.transform.rotation;
        SaveGame();
    }
}

/// <summary>
/// XmlSerializer writes these public fields and needs the implicit parameterless constructor.
/// </summary>
[Serializable]
public class State
{
    public Vector3 position;
    public Quaternion rotation;

    public List<POIState> POIState = new List<POIState>();
    public List<string> inventory = new List<string>();
}

/// <summary>
/// The same key/flag pair serves as a stored flag and as a requirement compared by CheckState.
/// </summary>
[System.Serializable]
public class POIState
{
    public string key;
    public bool value = false;

    public override string ToString()
    {
        return key + ": " + value;
    }
}
