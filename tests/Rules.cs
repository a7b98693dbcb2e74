/*
 * Each test starts a new game in its own save folder, then checks the rules the jobs rely on: how
 * GameState stores keys and inventory, camera pitch clamping, message box sizing, and ring action
 * filtering.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules that the jobs rest on, in a new game of the example's level.</summary>
public class Rules : Play
{
    /// <summary>
    /// Play's constructor runs first, so "new" starts from the main menu with an empty save folder.
    /// </summary>
    public Rules() => Run("new");

    [Fact]
    public void CheckStateCountsAKeyNeverSetAsFalse()
    {
        // A key never set reads as false.
        Assert.True(GameState.CheckState(Is("Unset", false)));
        Assert.False(GameState.CheckState(Is("Unset")));
        Set("Lit");
        Assert.True(GameState.CheckState(Is("Lit")));
        Assert.False(GameState.CheckState(Is("Lit", false)));
    }

    [Fact]
    public void ChangeStateOverwritesAnExistingKeyButNotTheObjectThatSetIt()
    {
        var lit = Is("Lit");
        GameState.ChangeState(lit);
        GameState.ChangeState(Is("Lit", false));
        // The stored entry now reads false, but lit still reads true, so the store does not keep
        // the passed object itself.
        Assert.False(GameState.Instance.state.POIState.Single(s => s.key == "Lit").value);
        Assert.True(lit.value);
    }

    [Fact]
    public void InventoryCountsCopiesAndRemovalTakesOne()
    {
        GameState.AddInventory("fuse");
        GameState.AddInventory("knife");
        GameState.AddInventory("fuse");
        Assert.Equal(2, GameState.InventoryCount("fuse"));
        GameState.RemoveInventory("fuse");
        Assert.Equal(1, GameState.InventoryCount("fuse"));
        Assert.Equal(0, GameState.InventoryCount("screwdriver"));
        // After one fuse is removed, the UI lists knife before the remaining fuse.
        Assert.Equal(new[] { "knife", "fuse" }, InventoryUIController.Instance.GetComponentsInChildren<InventoryUIItem>().Select(i => i.key));
    }

    [Theory]
    [InlineData("drag 0 35000", 300)]
    [InlineData("drag 0 5000", 350)]
    public void TheMousePitchSnapsBelowSixtyUpAndKeepsWhatIsInRange(string drag, float pitch)
    {
        Run(drag);
        // Euler angles run from 0 to 360, so 300 means 60 degrees up. The comparison uses two
        // decimal places.
        Assert.Equal(pitch, Camera.main.transform.localEulerAngles.x, 2);
    }

    [Theory]
    [InlineData(1, 200, 150)]
    [InlineData(5, 400, 360)]
    [InlineData(10, 400, 450)]
    public void TheMessageBoxGrowsWithTheTextsHeight(int lines, float box, float textArea)
    {
        TopController.ShowMessage(string.Join("\n", Enumerable.Repeat("line", lines)));
        // The rows give the heights expected for one, five and ten lines.
        Assert.Equal(box, TopController.Instance.messageBox.sizeDelta.y);
        Assert.Equal(textArea, ((RectTransform)TopController.Instance.messageText.transform.parent).sizeDelta.y);
    }

    [Fact]
    public void AnActionWithoutRequirementsIsAlwaysShown()
    {
        Run("click Bed", "wait 1.5");
        // Nulling the second action's requirements should make Cut mattress show up in the ring.
        Find<POI>("Mattress").actions[1].requirements = null;
        Run("click Mattress");
        Assert.Equal(new[] { "Examine mattress", "Cut mattress" }, Ring());
    }
}
