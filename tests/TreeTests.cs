/*
 * Checks apple trees, obstacles, the water machine and a decoration. Most of these objects are
 * written straight into PlayerPrefs as a name list and an @-separated string before the scene
 * loads. Timers are moved through DateTimeUtils, and a short wait lets the objects' updates read
 * the change. Removals and mirroring are checked again after a restart.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class TreeTests
{
    /// <summary>
    /// Builds a farm holding one tree, appletree1, from the given string; the edit runs after these
    /// keys are set.
    /// </summary>
    static Game WithTree(string para, Action edit = null) => Game.Playing(() =>
    {
        PlayerPrefs.SetString("nameAllTree", "appletree1#");
        PlayerPrefs.SetString("appletree1para", para);
        edit?.Invoke();
    });

    [Fact]
    public void ATreeGrowsRipensAndGivesApplesUntilItDies()
    {
        using Game game = WithTree("900@1@2@6@-2@-0.02@1", () => DateTimeUtils.GetInstance().PutDateTime(DateTime.Now.AddMinutes(800), "appletree1"));
        // With 800 minutes left the tree shows its first frame.
        Assert.Contains("appletree1 stage 1 harvests 2/3 frame appletree1 ", game.State());
        DateTimeUtils.GetInstance().PutDateTime(DateTime.Now.AddMinutes(300), "appletree1");
        // At 300 minutes left the frame changes to appletree2, so the frame depends on the time
        // left.
        Assert.Contains("appletree1 stage 1 harvests 2/3 frame appletree2 ", game.Do("wait 0.1", "state"));
        Game.Expire("appletree1");
        game.Do("wait 0.1", "tap appletree1");
        // A ripe tree offers the collect item.
        Assert.Contains("cqCollect[appletree]", game.State());
        game.Do("drag appletree appletree1");
        // A harvest raises the count to 3 of 3 and starts a new 900-minute timer. It gives 1 apple
        // and 2 exp.
        Assert.Contains("appletree1 stage 1 harvests 3/3 frame appletree1 900m left", game.State());
        Assert.Equal(1, PlayerPrefs.GetInt("apple"));
        Assert.Equal(2, GameController.currentExp);

        Game.Expire("appletree1");
        game.Do("wait 0.1", "tap appletree1", "drag appletree appletree1");
        // A harvest after the third one leaves the tree dead at stage 3.
        Assert.Contains("appletree1 stage 3 harvests 3/3 frame appletreedie", game.State());
        Assert.Equal(2, PlayerPrefs.GetInt("apple"));
    }

    [Fact]
    public void ARipeTreeNeedsAPlaceInTheStore()
    {
        using Game game = WithTree("900@2@0@6@-2@-0.02@1", () => PlayerPrefs.SetInt("currentStore", 75));
        game.Do("tap appletree1", "drag appletree appletree1");
        Assert.Contains("warn Store Full", game.State());
        Assert.Equal(0, PlayerPrefs.GetInt("apple"));
    }

    [Fact]
    public void ADeadTreeIsCutDownWithAnAxeForGood()
    {
        using Game game = WithTree("900@3@3@6@-2@-0.02@1");
        game.Do("tap appletree1");
        // A dead tree offers the axe, with 0 held.
        Assert.Contains("cqDestroy[axe \"0\"]", game.State());
        game.Do("drag axe appletree1");
        // Dragging a tool you don't have opens the not-enough popup.
        Assert.Contains("notenoughfieldandpetGUI[axe notEnoughClose]", game.State());
        game.Do("click notEnoughClose");
        PlayerPrefs.SetInt("axe", 1);
        int barn = GameController.currentBarn;
        // The removal is waited for with a delay of 1.5 seconds.
        game.Do("tap appletree1", "drag axe appletree1", "wait 1.5");
        Assert.DoesNotContain("appletree1", game.State());
        Assert.Equal(0, PlayerPrefs.GetInt("axe"));
        // Using the axe takes it out of the barn count.
        Assert.Equal(barn - 1, GameController.currentBarn);
        game.Restart();
        // The cut tree is not loaded again.
        Assert.DoesNotContain("appletree1", game.State());
    }

    [Fact]
    public void ObstaclesAreClearedWithTheirToolForGood()
    {
        using Game game = Game.Playing();
        // The wood obstacle needs a saw, and 2 are held.
        game.Do("tap wood1");
        Assert.Contains("cqDestroy[saw \"2\"]", game.State());
        int barn = GameController.currentBarn;
        game.Do("drag saw wood1", "wait 1.5");
        Assert.DoesNotContain("wood1", game.State());
        Assert.Equal(1, PlayerPrefs.GetInt("saw"));
        Assert.Equal(2, PlayerPrefs.GetInt("wood"));
        Assert.Equal(1, PlayerPrefs.GetInt("plank"));
        // Barn: -1 saw + 2 wood + 1 plank = +2.
        Assert.Equal(barn + 2, GameController.currentBarn);
        Assert.Equal(5, GameController.currentExp);

        game.Do("tap wood2", "drag axe wood2");
        Assert.Contains("notenoughfieldandpetGUI[axe notEnoughClose]", game.State());
        game.Do("click notEnoughClose");
        PlayerPrefs.SetInt("axe", 1);
        // With one axe held, wood2 is cut; rock2 is cleared with boom.
        game.Do("tap wood2", "drag axe wood2", "tap rock2", "drag boom rock2", "wait 1.5");
        string state = game.State();
        Assert.DoesNotContain("wood2", state);
        Assert.DoesNotContain("rock2", state);
        Assert.Equal(3, PlayerPrefs.GetInt("wood"));
        Assert.Equal(2, PlayerPrefs.GetInt("plank"));
        Assert.Equal(2, PlayerPrefs.GetInt("boom"));
        game.Restart();
        state = game.State();
        Assert.DoesNotContain("wood1", state);
        // rock1 was not touched and still shows its tool.
        Assert.Contains("rock1 tnt", state);
    }

    [Fact]
    public void TheWaterMachineSpeedsUpTheFieldsInItsArea()
    {
        using Game game = Game.Playing(() =>
        {
            // The machine is placed by its saved string.
            PlayerPrefs.SetString("nameAllWaterMachine", "WaterMachine1#");
            PlayerPrefs.SetString("WaterMachine1para", "6@-1@-0.01@1");
        });
        string state = game.State();
        // Only fields inside its area are listed, and field2 is not among them.
        Assert.Contains("WaterMachine1 waters field1,field3,field4 ", state);
        Assert.Contains("field1 stage 3 wheat frame wheatfull watered ", state);
        Assert.DoesNotContain("field2 stage 3 wheat frame wheatfull watered", state);
        game.Do("tap WaterMachine1");
        // Tapping the machine marks the fields in range green and offers it for sale.
        Assert.Contains("field3 stage 3 wheat frame wheatfull watered green ", game.State());
        Assert.Contains("sale[", game.State());

        game.Do("tap field1", "drag thuhoachRuong field1 field2", "tap field1", "drag wheat field1 field2");
        // A watered field's time is 0.5, against 2 for an unwatered one.
        Assert.Equal(0.5f, Game.Get<Field>("field1").timeComplete);
        Assert.Equal(2f, Game.Get<Field>("field2").timeComplete);

        game.Do("click MoveBtn", "move field4 0,-3");
        // Moving field4 out of the area takes it off the machine's list.
        Assert.Contains("WaterMachine1 waters field1,field3 ", game.State());
        Assert.False(Game.Get<Field>("field4").isEffect);
        // Moving the machine finds a new set of fields and clears the mark on the ones it left.
        game.Do("move WaterMachine1 1,-3.5");
        WaterMachineController machine = Game.Get<WaterMachineController>("WaterMachine1");
        Assert.Equal(new[] { "field4", "field6" }, machine.objEffect.ConvertAll(f => f.name).OrderBy(n => n));
        Assert.False(Game.Get<Field>("field1").isEffect);
        Assert.True(Game.Get<Field>("field4").isEffect);
        // Selling the machine clears the mark on the fields it watered.
        game.Do("click MoveBtn", "tap WaterMachine1", "click sale");
        Assert.False(Game.Get<Field>("field4").isEffect);
    }

    [Fact]
    public void ADecorationIsMirroredAndStaysSo()
    {
        using Game game = Game.Playing(() =>
        {
            PlayerPrefs.SetString("nameAllDecore", "bench1#");
            PlayerPrefs.SetString("bench1para", "0@0@7@-2.5@-0.025@1@0");
        });
        game.Do("tap bench1");
        Assert.Contains("xoay[]", game.State());
        game.Do("click xoay");
        Assert.Contains("bench1 xoay 1 ", game.State());
        // Mirroring turns the decoration's sprite 180 degrees around y.
        Assert.Equal(180, Game.Get<DecoreController>("bench1").sp.transform.localRotation.eulerAngles.y);
        game.Restart();
        Assert.Contains("bench1 xoay 1 ", game.State());
        Assert.Equal(180, Game.Get<DecoreController>("bench1").sp.transform.localRotation.eulerAngles.y);
        game.Do("tap bench1", "click xoay");
        // A second click turns it back to 0.
        Assert.Equal(0, Game.Get<DecoreController>("bench1").sp.transform.localRotation.eulerAngles.y);
    }
}
