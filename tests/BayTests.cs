/*
 * Drives the Bay, FishingSpot and Cave through scripted taps, drags and waits on a Game session,
 * and reads the results from game.State() text, PlayerPrefs and GameController counters. Each test
 * seeds PlayerPrefs before play, and game.Restart checks that running timers and counts come back
 * after a reload. Game.Expire on a building followed by a short wait finishes its work and puts
 * the output in productList. Drop then finds that output by product name so it can be tapped.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BayTests
{
    /// <summary>
    /// Returns the GameObject name of the one productList drop whose nameOfproduct matches, so a
    /// test can tap it by name. Single throws if there is no such drop or more than one.
    /// </summary>
    static string Drop(string product) => GameController.gc.productList.Single(d => d.GetComponent<ItemDrop>().nameOfproduct == product).name;

    [Fact]
    public void TheBayBuildsOneBoatAtATimeAcrossARestart()
    {
        using Game game = Game.Playing(() =>
        {
            PlayerPrefs.SetInt("wood", 5);
            PlayerPrefs.SetInt("plank", 5);
        });
        game.Do("tap Bay");
        Assert.Contains("boatGUI[boatsmall \"0\" boatnormal \"0\" boatbig \"0\"]", game.State());
        int barn = GameController.currentBarn;
        // The test seeds 5 wood and 5 plank, and a small boat takes 2 of each, leaving 3 and 3.
        // The barn count falls by the 4 units spent.
        game.Do("drag boatsmall Bay");
        Assert.Contains("Bay builds boatsmall 30m left", game.State());
        Assert.Equal(3, PlayerPrefs.GetInt("wood"));
        Assert.Equal(3, PlayerPrefs.GetInt("plank"));
        Assert.Equal(barn - 4, GameController.currentBarn);
        game.Do("tap Bay");
        // The build timer is already running, so the 30 minutes show as 29m plus some seconds.
        Assert.Contains("timeBar[\"29m 5", game.State());
        game.Restart();
        Assert.Contains("Bay builds boatsmall 30m left", game.State());
        Game.Expire("Bay");
        game.Do("wait 0.1");
        game.Do("tap " + Drop("boatsmall"));
        Assert.Equal(1, PlayerPrefs.GetInt("boatsmall"));
        Assert.Contains("Bay at -9,-4", game.State());
        Assert.Empty(GameController.gc.productList);
    }

    [Fact]
    public void ABoatShortOfComponentsOpensTheBuyPanel()
    {
        using Game game = Game.Playing(() => PlayerPrefs.SetInt("plank", 1));
        game.Do("tap Bay", "drag boatsmall Bay");
        // Wood is 0 of 2 and plank is 1 of 2, so 3 units are short, and at two diamonds a unit
        // that is the 6 shown. The Bay stays where it was.
        Assert.Contains("displayBuyComponent[wood \"2\" plank \"1\" \"6\" buyOK buyClose]", game.State());
        Assert.Contains("Bay at -9,-4", game.State());
    }

    [Fact]
    public void ABoatGoesFishingFromLevel25AndBringsItsCatch()
    {
        using Game game = Game.Playing(() => PlayerPrefs.SetInt("level", 24));
        game.Do("tap FishingSpot");
        Assert.Contains("warn Require Level 25 To Unlock", game.State());
        game.Restart(() =>
        {
            PlayerPrefs.SetInt("level", 25);
            PlayerPrefs.SetInt("boatbig", 1);
        });
        game.Do("tap FishingSpot");
        Assert.Contains("fishingGUI[boatsmall \"0\" boatnormal \"0\" boatbig \"1\"]", game.State());
        // No small boat is held, so sending one only warns.
        game.Do("click boatsmall");
        Assert.Contains("warn Not Enough", game.State());
        int barn = GameController.currentBarn;
        // Sending the big boat uses the one boat held, so boatbig drops to 0 and the barn loses a
        // unit. Its catch of 4 fishmeat later adds 4 back.
        game.Do("click boatbig");
        Assert.Contains("FishingSpot boat boatbig 1200m left", game.State());
        Assert.Equal(0, PlayerPrefs.GetInt("boatbig"));
        Assert.Equal(barn - 1, GameController.currentBarn);
        game.Restart();
        Assert.Contains("FishingSpot boat boatbig 1200m left", game.State());
        Game.Expire("FishingSpot");
        game.Do("wait 0.1");
        Assert.Equal("boatbig", GameController.gc.productList.Single().GetComponent<ItemDrop>().nameBoat);
        barn = GameController.currentBarn;
        game.Do("tap " + Drop("fishmeat"));
        Assert.Equal(4, PlayerPrefs.GetInt("fishmeat"));
        Assert.Equal(barn + 4, GameController.currentBarn);
    }

    [Fact]
    public void TheCaveGivesAHaloFromLevel30ThenWaits()
    {
        using Game game = Game.Playing(() => PlayerPrefs.SetInt("level", 29));
        game.Do("tap Cave");
        Assert.Contains("warn Require Level 30 To Unlock", game.State());
        game.Restart(() => PlayerPrefs.SetInt("level", 30));
        game.Do("tap Cave");
        Assert.Contains("cqCollect[thuhoachRuong]", game.State());
        game.Do("drag thuhoachRuong Cave", "wait 0.5");
        Assert.Contains("Cave 600m left", game.State());
        game.Do("tap " + Drop("halo"), "tap Cave");
        Assert.Equal(1, PlayerPrefs.GetInt("halo"));
        // The 600-minute wait that started with the drag keeps running after the halo is taken, so
        // the bar shows just under 10 hours.
        Assert.Contains("timeBar[\"9h 59m", game.State());
    }
}
