using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

/// <summary>
/// Builds the game's two scenes from the scripts of src/, as the scene files would hold them: 0 the
/// main menu and 1 the level. Art is a blank placeholder.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Filled by Item while the level is built and cleared at the start of each build, so reloading
    /// the level doesn't repeat entries.
    /// </summary>
    public static readonly List<InventoryItem> inventoryItems = new List<InventoryItem>();
    /// <summary>
    /// Set in Level before any Action call reads it; an action made earlier would get a null
    /// button.
    /// </summary>
    static GameObject actionButton;

    public static void Register()
    {
        // The order gives the indices: Mainmenu 0, Level 1.
        EngineHost.AddScene("Mainmenu", Mainmenu);
        EngineHost.AddScene("Level", Level);
    }

    static void Mainmenu()
    {
        var canvas = UI("Canvas", null);
        var menu = canvas.AddComponent<MainmenuController>();
        // Game.Run reads child 0 as New game and child 1 as Continue, so these two keep this
        // order.
        menu.image = (RectTransform)UI("Image", canvas.transform).transform;
        UI("New game", menu.image);
        UI("Continue", menu.image);
        menu.loading = (RectTransform)UI("Loading", canvas.transform, active: false).transform;
    }

    static void Level()
    {
        inventoryItems.Clear();
        new GameObject("GameState").AddComponent<GameState>();
        var canvas = UI("Canvas", null);
        var top = canvas.AddComponent<TopController>();
        top.statusText = Label("Status", canvas.transform, 1200);
        top.messageBox = (RectTransform)UI("MessageBox", canvas.transform, active: false).transform;
        top.messageText = Label("MessageText", UI("Content", top.messageBox).transform, 1100);
        // Screen reads the close label through its ClickOrTapClose component.
        Label("Close", top.messageBox, 300).gameObject.AddComponent<ClickOrTapClose>();
        // Hidden at the start; Game's quality command needs it shown.
        top.settingsBox = UI("SettingsBox", canvas.transform, 600, 400, false);

        var inventory = UI("Inventory", canvas.transform).AddComponent<InventoryUIController>();
        // This order is the inventory prefabs' order. Each call also adds the item's asset to
        // inventoryItems.
        inventory.inventoryUIPrefabs = new[]
        {
            Item("knife", "A sharp kitchen knife."),
            Item("screwdriver", "A small flat screwdriver."),
            Item("fuse", "A 10 A glass fuse."),
        };

        // Icon becomes the marker's first child, which Game.Markers checks to tell whether a
        // marker is shown.
        var marker = EngineHost.Prefab(UI("Marker", null, 64, 64));
        marker.AddComponent<POIElement>();
        // Game.Press reads this component to press a marker.
        marker.AddComponent<EventTrigger>();
        UI("Icon", marker.transform, 64, 64);
        UI("Markers", canvas.transform).AddComponent<POIController>().POI_Prefab = marker;
        actionButton = EngineHost.Prefab(UI("ActionButton", null, 80, 80));
        actionButton.AddComponent<EventTrigger>();

        var player = new GameObject("Player");
        player.AddComponent<NavMeshAgent>();
        var movement = player.AddComponent<MovementController>();
        // The player body takes the X movement axis and its camera child the Y axis.
        player.AddComponent<CameraLookAround>().movementAxis = MovementAxis.X;
        var camera = new GameObject("Main Camera", typeof(Camera));
        camera.transform.SetParent(player.transform, false);
        camera.transform.localPosition = new Vector3(0, 1.7f, 0);
        camera.AddComponent<CameraLookAround>().movementAxis = MovementAxis.Y;

        // The route: the bed (a knife, a mattress hiding a screwdriver), the workbench (spare fuses and
        // the fuse box) and the door, which opens once the fuse box test has passed.
        movement.currentPoi = Poi("Center", POIType.Move, new Vector3(0, 1, 0));
        var bed = Poi("Bed", POIType.Move, new Vector3(-1.5f, 1, 3));
        var workbench = Poi("Workbench", POIType.Move, new Vector3(1.5f, 1, 6));

        // Null requirements keep the action's own default (see Action).
        var knife = Poi("Knife", POIType.Action, new Vector3(-1, 1.2f, 5), bed,
            Action<POITake>("Take knife", null, Is("HasKnife")));
        knife.gameObject.AddComponent<TakeActionTarget>().Let(t => (t.key, t.message) = ("KnifeActionTarget", "You take the knife."));

        var mattress = Poi("Mattress", POIType.Action, new Vector3(-1.5f, 0.6f, 5.5f), bed,
            Action<POIExamine>("Examine mattress", null).Let(a => a.examineText = "An old mattress. Something hard is sewn inside."),
            Action<POIUse>("Cut mattress", Is("HasKnife", "MattressCut", false), Is("MattressCut")).Let(a => a.actionKey = "MattressCut"));
        mattress.crouch = true;
        mattress.gameObject.AddComponent<AudioSource>();
        // Only the whole mattress is active at first; the cut one starts hidden.
        mattress.gameObject.AddComponent<MattressCutAction>().Let(t => (t.mattress, t.mattressCut) = (Child(mattress, "Whole"), Child(mattress, "Cut", false)));

        var screwdriver = Poi("Screwdriver", POIType.Action, new Vector3(-2, 0.7f, 5.5f), bed,
            Action<POITake>("Take screwdriver", null, Is("HasScrewdriver")).Let(a => (a.actionKey, a.inventoryKey) = ("Screwdriver", "screwdriver")));
        // Its state is MattressCut = true.
        screwdriver.state = Is("MattressCut");
        screwdriver.gameObject.AddComponent<TakeActionTarget>().Let(t => (t.key, t.message) = ("Screwdriver", "A screwdriver was hidden in the mattress."));

        // Starts with no actions; the loop below adds one per spare fuse.
        var drawer = Poi("Drawer", POIType.Action, new Vector3(2.2f, 1, 8), workbench);
        var fusebox = Poi("Fusebox", POIType.Action, new Vector3(1.5f, 1.6f, 8), workbench,
            Action<POIExamine>("Examine fuse box", null).Let(a => a.examineText = "Three empty fuse holders, three breakers, a loose wire and a test button."));
        for (int i = 1; i <= 3; i++)
        {
            // Each Let runs at once, so the lambdas read i while it still holds this round's
            // value; kept for later, they would all see 4. Take fuse 2, for one, needs Spare2
            // false and sets Spare2 and HasFuse true.
            drawer.actions = drawer.actions.Append(Action<POITake>("Take fuse " + i, Is("Spare" + i, false), Is("Spare" + i, "HasFuse"))
                .Let(a => (a.actionKey, a.inventoryKey) = ("Spare" + i, "fuse"))).ToArray();
            Child(drawer, "Fuse " + i).AddComponent<TakeActionTarget>().Let(t => (t.key, t.message) = ("Spare" + i, "You take a fuse."));
            // Insert fuse i needs HasFuse true and Fuse i false, and sets Fuse i true.
            fusebox.actions = fusebox.actions.Append(Action<POIPut>("Insert fuse " + i, Is("HasFuse", "Fuse" + i, false), Is("Fuse" + i))
                .Let(a => (a.inventoryItem, a.actionKey, a.requirementToSet) = ("fuse", "Fuse" + i, "HasFuse"))).ToArray();
            // The holder child for fuse i starts hidden and is keyed to Fuse i.
            Child(fusebox, "Fuse" + i, false).AddComponent<POIActionEnableDisable>().key = "Fuse" + i;
        }
        // Appended after the loop, so these three come after the examine and insert actions.
        // Switch breakers needs EC1 false and sets EC1, EC2 and EC3 true.
        fusebox.actions = fusebox.actions.Concat(new POIAction[]
        {
            Action<POIUse>("Switch breakers", Is("EC1", false), Is("EC1", "EC2", "EC3")).Let(a => a.actionKey = "Breakers"),
            Action<POIUse>("Connect wire", Is("HasScrewdriver", "WireConnectedAndTightened", false), Is("WireConnectedAndTightened"))
                .Let(a => a.actionKey = "ConnectWireToTerminal"),
            Action<POIUse>("Test", Is("FuseboxTesting", false)).Let(a => a.actionKey = "FuseboxTest"),
        }).ToArray();
        var breakers = Child(fusebox, "Breakers");
        breakers.AddComponent<Animator>();
        // The same key as the Switch breakers action and the breaker cover.
        breakers.AddComponent<RotateAction>().actionKey = "Breakers";
        Child(fusebox, "BreakerCover").AddComponent<POIActionEnableDisable>().key = "Breakers";
        var wire = Child(fusebox, "Wire").AddComponent<ConnectWireToTerminal>();
        (wire.unconnectedWire, wire.connectedWire) = (Child(wire, "Loose"), Child(wire, "Connected", false));

        var tester = Child(fusebox, "Tester").AddComponent<POIFuseboxTest>();
        tester.gameObject.AddComponent<AudioSource>();
        tester.audioClip = new AudioClip { name = "Hum" };
        (tester.lightOn, tester.lightOff, tester.testOn, tester.testOff) = (Blank("LightOn"), Blank("LightOff"), Blank("TestOn"), Blank("TestOff"));
        // Five lamps, all starting with the off material.
        tester.lights = Enumerable.Range(1, 5).Select(i => Lamp(Child(tester, "Lamp" + i), tester.lightOff)).ToArray();
        tester.test = Lamp(Child(tester, "TestLamp"), tester.testOff);

        // No parent, so the door is a child of no POI.
        var door = Poi("Door", POIType.Action, new Vector3(0, 1.2f, 10), null,
            Action<POIUse>("Open door", null).Let(a => a.actionKey = "opendoor"));
        // The door's state is TestOK = true.
        door.state = Is("TestOK");
        door.gameObject.AddComponent<Animator>();
        door.gameObject.AddComponent<TestAndLoadNewLevel>();

        var wheel = new GameObject("Wheel", typeof(Rigidbody));
        wheel.transform.position = new Vector3(3, 1, 7);
        var wheelController = wheel.AddComponent<ExampleWheelController>();
        wheelController.acceleration = 50;
        // Constructing a shader is what lets Shader.Find return it by name. It is made before
        // MaterialFactory.Get is given that name.
        new Shader("Hidden/Post FX/Motion Vectors");
        wheelController.motionVectorRenderer = Child(wheel.transform, "MotionVectors").AddComponent<Renderer>();
        wheelController.motionVectorRenderer.material = new MaterialFactory().Get("Hidden/Post FX/Motion Vectors");
    }

    /// <summary>
    /// Width and height default to 0. SetParent with false keeps the local values, and a null
    /// parent leaves the object at the root.
    /// </summary>
    static GameObject UI(string name, Transform parent, float width = 0, float height = 0, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, Transform parent, float width)
    {
        // Every label is 60 high with a 40 font.
        var text = UI(name, parent, width, 60).AddComponent<Text>();
        text.fontSize = 40;
        return text;
    }

    static InventoryUIItem Item(string key, string description)
    {
        var item = EngineHost.Prefab(UI("Item " + key, null, 100, 100)).AddComponent<InventoryUIItem>();
        (item.key, item.itemDescription) = (key, description);
        var asset = ScriptableObject.CreateInstance<InventoryItem>();
        (asset.name, asset.key, asset.sprite, asset.gameObject) = (key, key, new Texture2D(), item.gameObject);
        inventoryItems.Add(asset);
        return item;
    }

    static POI Poi(string name, POIType type, Vector3 position, POI parent = null, params POIAction[] actions)
    {
        var poi = new GameObject(name).AddComponent<POI>();
        (poi.poiType, poi.actions, poi.transform.position) = (type, actions, position);
        // Each call copies the parent's children into a new array one longer.
        if (parent) parent.children = parent.children.Append(poi).ToArray();
        return poi;
    }

    static T Action<T>(string name, POIState[] requirements, params POIState[] newValue) where T : POIAction, new()
    {
        var action = ScriptableObject.CreateInstance<T>();
        (action.name, action.ActionUIItem, action.newValue) = (name, actionButton, newValue);
        // Null keeps the default requirements the action sets itself. newValue is empty when no
        // states follow.
        action.requirements = requirements ?? action.requirements;
        return action;
    }

    /// <summary>Each key given is true, unless a bool follows it.</summary>
    static POIState[] Is(params object[] keys)
    {
        var states = new List<POIState>();
        foreach (var item in keys)
        {
            // A bool sets the key before it: Is("HasKnife", "MattressCut", false) gives HasKnife
            // true and MattressCut false. A bool first makes Last throw, and any other type fails
            // the string cast.
            if (item is bool value) states.Last().value = value;
            else states.Add(new POIState { key = (string)item, value = true });
        }
        return states.ToArray();
    }

    static GameObject Child(Component parent, string name, bool active = true) => Child(parent.transform, name, active);

    static GameObject Child(Transform parent, string name, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static Material Blank(string name) => new Material(new Shader("Standard")) { name = name };

    static GameObject Lamp(GameObject go, Material material)
    {
        go.AddComponent<Renderer>().material = material;
        return go;
    }

    /// <summary>
    /// Runs the setter at once and returns the same value, so settings can sit inside an
    /// expression.
    /// </summary>
    static T Let<T>(this T value, System.Action<T> set)
    {
        set(value);
        return value;
    }
}
