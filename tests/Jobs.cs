/*
 * Acceptance tests that drive the example level through text steps passed to Run, such as new,
 * click, wait, act, drag and key, and then check the singletons, scene objects and save file left
 * behind. Find, Markers, Ring, Act, Set and Is come from the Play base: they locate objects, list
 * the visible markers or ring actions, perform an action by its label, mark states and build state
 * checks. Game.Start begins again from the main menu while the save file on disk stays, so a test
 * can play one game, restart and see what that game saved.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

/// <summary>One test a job of shared/JOBS.md, played through the example's level.</summary>
public class Jobs : Play
{
    /// <summary>
    /// The first Run plays up to taking the knife and pausing, so a save that holds the knife is on
    /// disk before the new game begins.
    /// </summary>
    [Fact]
    public void NewGameHidesTheMenuAndBeginsFreshOverAnOldSave()
    {
        Run("new", "click Bed", "wait 1.5", "click Knife", "act 1", "pause");
        Game.Start();
        var menu = Find<MainmenuController>();
        menu.StartNewGame();
        Assert.All(menu.image.Cast<Transform>(), item => Assert.False(item.gameObject.activeSelf));
        Assert.True(menu.loading.gameObject.activeSelf);
        // A tenth of a second of frames must be enough for the level scene to have loaded.
        Game.Frames(0.1f);
        Assert.Equal("Level", EngineHost.scene);
        Assert.Empty(GameState.Instance.state.inventory);
        Assert.Equal(0, MovementController.Instance.transform.position.x);
        Assert.Equal("Center", TopController.Instance.statusText.text);
        // Starting a new game writes a fresh save over the old one, so the knife taken earlier is
        // gone from the file.
        Assert.DoesNotContain("knife", File.ReadAllText(SavePath));
    }

    /// <summary>
    /// Continue runs here before any game has been played in this test, yet it must still reach the
    /// level and leave a save file.
    /// </summary>
    [Fact]
    public void ContinueRestoresTheSaveAndBeginsANewGameWithoutOne()
    {
        Run("continue");
        Assert.Equal("Level", EngineHost.scene);
        Assert.True(File.Exists(SavePath));
        Run("click Bed", "wait 1.5", "click Knife", "act 1", "pause");
        Game.Start();
        Run("continue");
        Assert.Equal(new[] { "knife" }, GameState.Instance.state.inventory);
        Assert.True(GameState.CheckState(Is("HasKnife")));
        // The restored pose is the one saved at the bed: x -1.5 and z 3, compared to three decimal
        // places.
        Assert.Equal(-1.5f, MovementController.Instance.transform.position.x, 3);
        Assert.Equal(3f, MovementController.Instance.transform.position.z, 3);
    }

    /// <summary>
    /// Each marker's local position is its point's screen position less (960, 540). For example, a
    /// point drawn at screen (1000, 600) puts its marker at (40, 60).
    /// </summary>
    [Fact]
    public void WalkingToAMovePoiMakesItCurrentOnArrival()
    {
        Run("new");
        Assert.Equal(new[] { "Bed", "Workbench" }, Markers());
        var bed = Game.Markers().First();
        var screen = Camera.main.WorldToScreenPoint(bed.poi.transform.position);
        Assert.Equal(screen.x - 960, bed.transform.localPosition.x, 3);
        Assert.Equal(screen.y - 540, bed.transform.localPosition.y, 3);
        // Right after the click the player has not arrived, so the status still reads Center and
        // no POI is current yet; both change only after the 1.5 second walk.
        Run("click Bed");
        Assert.Equal("Center", TopController.Instance.statusText.text);
        Assert.Null(MovementController.Instance.currentPoi);
        Run("wait 1.5");
        Assert.Equal("Bed", MovementController.Instance.currentPoi.name);
        Assert.Equal("Bed", TopController.Instance.statusText.text);
        // The bed's children show at the bed; the screwdriver waits for its state, the center is behind.
        Assert.Equal(new[] { "Workbench", "Knife", "Mattress" }, Markers());
    }

    [Fact]
    public void TheRingShowsTheActionsWhoseRequirementsHold()
    {
        Run("new", "click Bed", "wait 1.5", "click Mattress");
        Assert.Equal(new[] { "Examine mattress" }, Ring());
        Run("click Knife");
        Assert.Equal(new[] { "Take knife" }, Ring());
        // Taking the knife makes the cut action's requirement hold. The one-second wait lets the
        // camera reach its height at the mattress, checked below as 1.
        Run("act 1", "click Mattress", "wait 1");
        Assert.Equal(new[] { "Examine mattress", "Cut mattress" }, Ring());
        // With two actions the buttons face each other across a ring of radius 100: the first at
        // exactly (100, 0), the second at x -100 within three decimals.
        var places = Game.Ring().Select(b => (Vector2)b.button.transform.localPosition).ToList();
        Assert.Equal((100f, 0f), (places[0].x, places[0].y));
        Assert.Equal(-100f, places[1].x, 3);
        Assert.Equal(1f, Camera.main.transform.position.y, 2);
        // The second click on the mattress and the walk to the workbench leave no ring open, and
        // the camera rises from 1 to 1.7.
        Run("click Mattress", "click Workbench", "wait 2");
        Assert.Empty(Ring());
        Assert.Equal(1.7f, Camera.main.transform.position.y, 2);
    }

    [Fact]
    public void ExamineShowsTheTextUntilTapped()
    {
        Run("new", "click Bed", "wait 1.5", "click Mattress", "act 1");
        var top = TopController.Instance;
        Assert.Equal("An old mattress. Something hard is sewn inside.", top.messageText.text);
        // The examine text opens a 1200 by 200 box, and the text's parent is 150 high.
        Assert.Equal((1200f, 200f), (top.messageBox.sizeDelta.x, top.messageBox.sizeDelta.y));
        Assert.Equal(150f, ((RectTransform)top.messageText.transform.parent).sizeDelta.y);
        Assert.Equal("Tap to Close", Find<ClickOrTapClose>().GetComponent<UnityEngine.UI.Text>().text);
        Run("close");
        Assert.False(top.messageBox.gameObject.activeSelf);
    }

    [Fact]
    public void TakeAddsTheItemAndRemovesThePickedObject()
    {
        Run("new", "click Bed", "wait 1.5", "click Knife");
        // The knife is looked up before acting because taking it destroys it. The reference kept
        // here is then checked with == null, which a destroyed object satisfies, rather than
        // Assert.Null.
        var knife = Find<TakeActionTarget>("Knife");
        Run("act 1");
        Assert.Equal(1, GameState.InventoryCount("knife"));
        Assert.Equal("knife", InventoryUIController.Instance.GetComponentsInChildren<InventoryUIItem>().Single().key);
        Assert.True(knife == null);
        Assert.Equal("You take the knife.", TopController.Instance.messageText.text);
        Assert.DoesNotContain("Knife", Markers());
    }

    [Fact]
    public void PutPlacesOneCopyAndClearsTheRequirementWithTheLast()
    {
        // These steps leave two fuses in the inventory, as the counts below show: one after the
        // first insert and none after the second.
        Run("new", "click Workbench", "wait 2", "click Drawer", "act 1", "click Drawer", "act 1", "click Fusebox");
        // A registered prefab carries the same key Fuse1 and starts inactive. The put action must
        // enable only the scene object with that key and leave this asset untouched.
        var asset = EngineHost.Prefab(new GameObject("Fuse asset"));
        asset.AddComponent<POIActionEnableDisable>().key = "Fuse1";
        asset.SetActive(false);
        Act("Insert fuse 1");
        Assert.False(asset.activeSelf);
        Assert.Equal(1, GameState.InventoryCount("fuse"));
        Assert.Single(InventoryUIController.Instance.GetComponentsInChildren<InventoryUIItem>());
        Assert.True(Find<POIActionEnableDisable>("Fuse1").gameObject.activeSelf);
        Assert.True(GameState.CheckState(Is("HasFuse")));
        Run("click Fusebox");
        Act("Insert fuse 2");
        Assert.Equal(0, GameState.InventoryCount("fuse"));
        Assert.Empty(InventoryUIController.Instance.GetComponentsInChildren<InventoryUIItem>());
        // HasFuse turns false only when the last fuse is put, not after the first.
        Assert.True(GameState.CheckState(Is("HasFuse", false)));
        var third = Find<POI>("Fusebox").actions.Single(a => a.name == "Insert fuse 3");
        // With no fuse left, the third insert reports failure by returning false and enables
        // nothing.
        Assert.False(third.Action());
        Assert.False(Find<POIActionEnableDisable>("Fuse3").gameObject.activeSelf);
    }

    [Fact]
    public void UseFiresEveryActiveTargetWithItsKey()
    {
        Run("new", "click Bed", "wait 1.5", "click Knife", "act 1", "click Mattress");
        Act("Cut mattress");
        Assert.Equal(1, Find<AudioSource>("Mattress").timesPlayed);
        Assert.False(Find<MattressCutAction>().mattress.activeSelf);
        Assert.True(Find<MattressCutAction>().mattressCut.activeSelf);
        Run("click Screwdriver", "act 1", "click Workbench", "wait 2", "click Fusebox");
        Act("Switch breakers");
        // The breakers' animator gets exactly one Rotate trigger, and the breaker cover is hidden
        // by the same action.
        Assert.Equal(new[] { "Rotate" }, Find<Animator>("Breakers").triggersSet);
        Assert.False(Find<POIActionEnableDisable>("BreakerCover").gameObject.activeSelf);
        Run("click Fusebox");
        Act("Connect wire");
        var wire = Find<ConnectWireToTerminal>();
        Assert.False(wire.unconnectedWire.activeSelf);
        Assert.True(wire.connectedWire.activeSelf);
    }

    [Fact]
    public void TheFuseboxTestPassesOnlyWhenEveryStepHolds()
    {
        Run("new", "click Workbench", "wait 2");
        // Marks every step the fusebox test needs as done, instead of playing each put and use.
        Set("Fuse1", "EC1", "Fuse2", "EC2", "Fuse3", "EC3", "WireConnectedAndTightened");
        var tester = Find<POIFuseboxTest>();
        Run("click Fusebox");
        Act("Test");
        Assert.True(GameState.CheckState(Is("FuseboxTesting")));
        // At the start of the run the first light already holds the lit material.
        Assert.Same(tester.lightOn, tester.lights[0].GetComponent<Renderer>().material);
        // After 12.5 seconds the passing run is over: TestOK holds, the clip has played once and
        // every light is unlit. FuseboxTesting still stays true until the further 8 seconds.
        Run("wait 12.5");
        Assert.True(GameState.CheckState(Is("TestOK")));
        Assert.Equal(new[] { tester.audioClip }, tester.audioSource.oneShots);
        Assert.All(tester.lights, lamp => Assert.Same(tester.lightOff, lamp.GetComponent<Renderer>().material));
        Assert.True(GameState.CheckState(Is("FuseboxTesting")));
        Run("wait 8");
        Assert.True(GameState.CheckState(Is("FuseboxTesting", false)));

        // With EC4 also set the same test fails. TestOK was true from the first run, so its being
        // false afterward shows that the failing run cleared it. The single one-shot shows that no
        // clip played this time.
        Set("EC4");
        Run("click Fusebox");
        Act("Test");
        Run("wait 15");
        Assert.True(GameState.CheckState(Is("TestOK", false)));
        Assert.Single(tester.audioSource.oneShots);
        Assert.True(GameState.CheckState(Is("FuseboxTesting", false)));
    }

    [Fact]
    public void TheDoorOpensAndTheMainMenuLoadsFiveSecondsLater()
    {
        Run("new");
        Assert.DoesNotContain("Door", Markers());
        Set("TestOK");
        // The short wait gives the level frames to show the Door marker now that TestOK holds, so
        // it can be clicked.
        Run("wait 0.1", "click Door", "act 1");
        Assert.Equal(new[] { "Rotate" }, Find<Animator>("Door").triggersSet);
        // The main menu must not have loaded 4.7 seconds after opening the door, and must have
        // loaded 0.2 seconds later.
        Run("wait 4.7");
        Assert.Equal("Level", EngineHost.scene);
        Run("wait 0.2");
        Assert.Equal("Mainmenu", EngineHost.scene);
    }

    [Fact]
    public void AnInventoryItemShowsItsDescription()
    {
        // Close first shuts the take message, so the box open at the end comes from the item's
        // description.
        Run("new", "click Bed", "wait 1.5", "click Knife", "act 1", "close", "item 1");
        Assert.Equal("A sharp kitchen knife.", TopController.Instance.messageText.text);
        Assert.True(TopController.Instance.messageBox.gameObject.activeSelf);
    }

    [Fact]
    public void DragAndTouchTurnThePlayerAndTiltTheCamera()
    {
        Run("new", "drag -500 0");
        // Dragging 500 pixels to the left turns the player by -1 degree, which eulerAngles reports
        // as 359 in its 0..360 range.
        Assert.Equal(359f, MovementController.Instance.transform.rotation.eulerAngles.y, 2);
        Run("touch 0 2");
        Assert.Equal(2f, Camera.main.transform.localEulerAngles.x, 2);
        // A vertical drag this long would tilt far past the limit, so the camera's tilt stops at
        // 80 degrees.
        Run("drag 0 -42500");
        Assert.Equal(80f, Camera.main.transform.localEulerAngles.x, 2);
    }

    [Fact]
    public void PausingSavesThePoseStatesAndInventory()
    {
        Run("new", "click Bed", "wait 1.5", "click Knife", "act 1");
        // The save is deleted first, so the file read below can only have been written by the
        // pause.
        File.Delete(SavePath);
        Run("pause");
        using var file = File.OpenRead(SavePath);
        // The save is plain XML of State, so XmlSerializer reads back its position, inventory and
        // POI states.
        var saved = (State)new XmlSerializer(typeof(State)).Deserialize(file);
        Assert.Equal(-1.5f, saved.position.x, 3);
        Assert.Equal(new[] { "knife" }, saved.inventory);
        Assert.Contains(saved.POIState, s => s.key == "HasKnife" && s.value);
    }

    [Fact]
    public void ChoosingAQualityLevelSetsItAndHidesTheSettings()
    {
        Run("new", "settings");
        Assert.True(TopController.Instance.settingsBox.activeSelf);
        Run("quality 3");
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        Assert.False(TopController.Instance.settingsBox.activeSelf);
    }

    [Fact]
    public void TheWheelSpinsWithTheArrowKeysWithinItsCaps()
    {
        // Three seconds of the up key drive the wheel to its cap of -100 on x, with _MotionAmount
        // at 0.25. Then 1.9 seconds of the down key bring it to -5, with 0.05.
        Run("new", "key up 3");
        var wheel = Find<ExampleWheelController>();
        var motion = Shader.PropertyToID("_MotionAmount");
        Assert.Equal(-100f, wheel.GetComponent<Rigidbody>().angularVelocity.x, 2);
        Assert.Equal(0.25f, wheel.motionVectorRenderer.material.GetFloat(motion), 3);
        Run("key down 1.9");
        Assert.Equal(-5f, wheel.GetComponent<Rigidbody>().angularVelocity.x, 2);
        Assert.Equal(0.05f, wheel.motionVectorRenderer.material.GetFloat(motion), 3);
    }

    [Fact]
    public void TheMaterialFactoryCachesOneMaterialPerShaderUntilDisposed()
    {
        // Constructing the shader makes it known by its name to the factory. No shader is made for
        // Hidden/Missing, so asking for that one throws.
        new Shader("Hidden/Post FX/Bloom");
        var factory = new MaterialFactory();
        var bloom = factory.Get("Hidden/Post FX/Bloom");
        Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
        // The cached material is named after the shader's last path part with a PostFX prefix and
        // is marked DontSave.
        Assert.Equal(("PostFX - Bloom", HideFlags.DontSave), (bloom.name, bloom.hideFlags));
        Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Missing"));
        factory.Dispose();
        // One frame passes before the check, because the disposed material does not read as null
        // until that frame has run. After that, Get builds a new material.
        EngineHost.Frame(Game.FrameTime);
        Assert.True(bloom == null);
        Assert.NotSame(bloom, factory.Get("Hidden/Post FX/Bloom"));
    }
}
