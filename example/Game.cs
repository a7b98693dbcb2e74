using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The host's part: starts in the main menu, takes one command a line, runs frames and prints what the
/// screen shows.
/// </summary>
public static class Game
{
    /// <summary>
    /// Each simulated frame is 0.02 s, so one second of game time is 50 frames.
    /// </summary>
    public const float FrameTime = 0.02f;

    static void Main()
    {
        // Interpolated formats such as {x:0.#} below use the current culture; invariant keeps the
        // decimal point a dot on every machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Start();
        Console.WriteLine(Screen());
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Console.WriteLine(Run(line));
        }
    }

    public static void Start()
    {
        EngineHost.Reset();
        Scenes.Register();
        // Index 0 is the main menu, the first scene Scenes.Register adds.
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        Frames(0.1f);
    }

    public static void Frames(float seconds)
    {
        // The count is rounded, so 0.1 s runs 5 frames even if the division lands just under 5.
        // Ties go to even, so 0.05 s (2.5) runs 2 frames, and a negative time runs none.
        for (int i = 0; i < Math.Round(seconds / FrameTime); i++) EngineHost.Frame(FrameTime);
    }

    /// <summary>Runs one command, then 0.1 s of frames; says so and changes nothing when it can't.</summary>
    public static string Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // An argument that doesn't parse becomes NaN, so numbers() turns the command down instead
        // of using a bad value.
        var args = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : float.NaN).ToArray();
        // Exactly count arguments, all numeric: "act 2 3" is refused.
        bool numbers(int count) => args.Length == count && !args.Any(float.IsNaN);
        // Null outside the main menu, which makes the menu commands fall through.
        var menu = Find<MainmenuController>().FirstOrDefault();
        // Null unless the level is loaded, so every command guarded by top fails in the menu.
        var top = EngineHost.scene == "Level" ? TopController.Instance : null;
        switch (words.FirstOrDefault())
        {
            // Child 0 and child 1 of the menu image are New game and Continue, in the order
            // Scenes.Mainmenu adds them. A hidden button gives "not shown".
            case "new" when menu && menu.image.GetChild(0).gameObject.activeSelf:
                menu.StartNewGame();
                break;
            case "continue" when menu && menu.image.GetChild(1).gameObject.activeSelf:
                menu.Continue();
                break;
            case "click" when words.Length > 1:
                // Marker names may hold spaces, so the remaining words are joined back with single
                // spaces.
                var marker = Markers().FirstOrDefault(m => m.poi.name == string.Join(" ", words.Skip(1)));
                if (!marker) return "not shown: " + line;
                Press(marker.gameObject);
                break;
            case "act" when numbers(1):
                var buttons = Ring().Select(b => b.button).ToList();
                // Numbers are 1-based over the shown buttons of all open rings. The cast
                // truncates, so "act 1.9" presses button 1.
                if (args[0] < 1 || args[0] > buttons.Count) return "not shown: " + line;
                Press(buttons[(int)args[0] - 1]);
                break;
            case "wait" when numbers(1) && args[0] >= 0:
                Frames(args[0]);
                return Screen();
            case "drag" when numbers(2) && top:
                // The first frame sees button 1 down at the centre and the second the offset
                // position. The button is let go before the frames that follow.
                Input.mousePosition = new Vector3(UnityEngine.Screen.width / 2, UnityEngine.Screen.height / 2);
                Input.mouseHeld[1] = true;
                EngineHost.Frame(FrameTime);
                Input.mousePosition = Input.mousePosition + new Vector3(args[0], args[1]);
                EngineHost.Frame(FrameTime);
                Input.mouseHeld[1] = false;
                break;
            case "touch" when numbers(2) && top:
                Input.touchList.Add(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(args[0], args[1]) });
                EngineHost.Frame(FrameTime);
                Input.touchList.Clear();
                break;
            // A negative or short time holds the key for no frames, since Frames rounds it to zero
            // or below: 0.01 s is 0.5 frames, which rounds to 0.
            case "key" when words.Length == 3 && (words[1] == "up" || words[1] == "down") && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds):
                var key = words[1] == "up" ? KeyCode.UpArrow : KeyCode.DownArrow;
                Input.keysHeld.Add(key);
                Frames(seconds);
                Input.keysHeld.Remove(key);
                break;
            case "item" when numbers(1) && top:
                var items = InventoryUIController.Instance.GetComponentsInChildren<InventoryUIItem>();
                // 1-based over the items shown, in child order.
                if (args[0] < 1 || args[0] > items.Length) return "not shown: " + line;
                items[(int)args[0] - 1].ShowItem();
                break;
            case "close" when top && top.messageBox.gameObject.activeSelf:
                top.messageBox.gameObject.SetActive(false);
                break;
            case "settings" when top:
                top.settingsBox.SetActive(true);
                break;
            case "quality" when numbers(1) && top && top.settingsBox.activeSelf:
                // Truncated to an int; the range is left to SetQuality.
                GameState.Instance.SetQuality((int)args[0]);
                break;
            case "pause" when top:
                // Pause and resume with no frame between them.
                EngineHost.Pause(true);
                EngineHost.Pause(false);
                break;
            default:
                // A known command whose guard failed reads "not shown", as does an empty line; any
                // other word is unknown.
                return (words.Length == 0 || IsCommand(words[0]) ? "not shown: " : "unknown command: ") + line;
        }
        // Every command that gets here ends with 0.1 s of frames; wait returns without them.
        Frames(0.1f);
        return Screen();
    }

    /// <summary>
    /// Must list every case word above, or a failed guard is reported as an unknown command.
    /// </summary>
    static bool IsCommand(string word) =>
        "new continue click act wait drag touch key item close settings quality pause".Split(' ').Contains(word);

    static IEnumerable<T> Find<T>() => UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>();

    static void Press(GameObject go)
    {
        // Only PointerDown entries run. The object must carry an EventTrigger, as markers and
        // action buttons do.
        foreach (var entry in go.GetComponent<EventTrigger>().triggers.Where(e => e.eventID == EventTriggerType.PointerDown))
            entry.callback.Invoke(new BaseEventData());
    }

    /// <summary>
    /// A marker counts as shown while its first child, the icon, is active.
    /// </summary>
    public static IEnumerable<POIElement> Markers() => Find<POIElement>().Where(m => m.transform.GetChild(0).gameObject.activeSelf);

    /// <summary>The open ring's shown buttons, each with the name of its action.</summary>
    public static IEnumerable<(string name, GameObject button)> Ring() =>
        Markers().Select(m => (m, ring: m.transform.GetChild(m.transform.childCount - 1)))
            .Where(r => r.ring.gameObject.activeSelf)
            .SelectMany(r => Enumerable.Range(0, r.ring.childCount).Select(i => (r.m.poi.actions[i].name, r.ring.GetChild(i).gameObject)))
            .Where(b => b.gameObject.activeSelf);

    public static string Screen()
    {
        var lines = new List<string> { "scene: " + EngineHost.scene };
        if (EngineHost.scene == "Mainmenu")
        {
            var menu = Find<MainmenuController>().First();
            lines.Add("menu: " + string.Join(", ", menu.image.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name)));
            if (menu.loading.gameObject.activeSelf) lines.Add("loading");
            return string.Join("\n", lines);
        }
        var top = TopController.Instance;
        lines.Add("status: " + top.statusText.text);
        lines.Add("markers: " + string.Join(", ", Markers().Select(m => m.poi.name + " " + (Vector2)m.transform.localPosition)));
        lines.Add("ring: " + string.Join(", ", Ring().Select(b => b.name + " " + (Vector2)b.button.transform.localPosition)));
        if (top.messageBox.gameObject.activeSelf)
        {
            var close = top.messageBox.GetComponentsInChildren<ClickOrTapClose>().First().GetComponent<UnityEngine.UI.Text>().text;
            lines.Add($"message {top.messageBox.sizeDelta}: {top.messageText.text} [{close}]");
        }
        lines.Add("inventory: " + string.Join(", ", InventoryUIController.Instance.GetComponentsInChildren<InventoryUIItem>().Select(i => i.key)));
        var player = MovementController.Instance.transform;
        // Euler angles come in 0..360, so a slight upward pitch prints near 360 rather than as a
        // negative.
        lines.Add($"player: {player.position} yaw {player.rotation.eulerAngles.y:0.#}, camera height {Camera.main.transform.position.y:0.##} pitch {Camera.main.transform.localEulerAngles.x:0.#}");
        var wheel = Find<ExampleWheelController>().First();
        // Adding 0f turns a negative zero into zero, so "-0" is never printed.
        lines.Add($"wheel: spin {wheel.GetComponent<Rigidbody>().angularVelocity.x:0.##}, motion {wheel.motionVectorRenderer.material.GetFloat(Shader.PropertyToID("_MotionAmount")) + 0f:0.##}");
        lines.Add($"settings: {(top.settingsBox.activeSelf ? "shown" : "hidden")}, quality {QualitySettings.GetQualityLevel()}");
        return string.Join("\n", lines);
    }
}
