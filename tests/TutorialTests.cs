/*
 * Plays the four tutorials in order, checking where the hand points after each step and which tut
 * key is set. Tutorial one harvests and plants, two collects and feeds the chickens, three buys
 * the feed mill and four queues chicken feed. Restarts between steps show that a finished tutorial
 * is kept and the next one resumes.
 */
using UnityEngine;
using Xunit;

public class TutorialTests
{
    /// <summary>
    /// Harvests all six fields, then plants weed in field6, which ends tutorial one.
    /// </summary>
    static void TutorialOne(Game game) =>
        game.Do("tap field4", "drag thuhoachRuong field1 field2 field3 field4 field5 field6", "tap field6", "drag weed field6");

    /// <summary>
    /// Collects both chickens and then feeds them, which ends tutorial two.
    /// </summary>
    static void TutorialTwo(Game game) =>
        game.Do("tap chickenCage1", "drag thuhoachPet chickenpet1 chickenpet2", "tap chickenCage1", "drag chickenfeed chickenpet1 chickenpet2");

    [Fact]
    public void TutorialOneHarvestsTheFieldsThenPlantsOne()
    {
        using Game game = new Game();
        game.Do("tap field4");
        Assert.Contains("hand thuhoachRuong ", game.State());
        game.Do("drag thuhoachRuong field1 field2 field3 field4 field5 field6");
        string state = game.State();
        // 3 + 2 wheat for each of six fields = 15.
        Assert.Equal(15, PlayerPrefs.GetInt("wheat"));
        // The store goes from 12 to 24 with the twelve wheat.
        Assert.Contains("store 24/75", state);
        // The harvest exp lifts the farm to level 2.
        Assert.Contains("level 2 exp 2/25", state);
        Assert.Contains("field1 stage 1 ", state);
        Assert.Contains("hand field6 ", state);
        game.Do("tap field6");
        Assert.Contains("hand weed ", game.State());
        game.Do("drag weed field6");
        state = game.State();
        Assert.Contains("field6 stage 2 weed ", state);
        // Planting takes one weed seed: the store goes 24 to 23 and weed 3 to 2.
        Assert.Contains("store 23/75", state);
        Assert.Equal(2, PlayerPrefs.GetInt("weed"));
        Assert.Equal(1, PlayerPrefs.GetInt("tut1"));
        // The camera moves to the pen for tutorial two.
        Assert.Contains("hand chickenCage1 camera -6,2", state);
    }

    [Fact]
    public void TutorialTwoCollectsAndFeedsTheChickensAfterARestart()
    {
        using Game game = new Game();
        TutorialOne(game);
        game.Restart();
        Assert.Contains("hand chickenCage1 ", game.State());
        game.Do("tap chickenpet1");
        Assert.Contains("hand thuhoachPet ", game.State());
        game.Do("drag thuhoachPet chickenpet1 chickenpet2");
        Assert.Equal(2, PlayerPrefs.GetInt("egg"));
        // The two eggs bring the exp to 8.
        Assert.Contains("exp 8/25", game.State());
        Assert.Contains("hand chickenCage1 ", game.State());
        game.Do("tap chickenCage1");
        Assert.Contains("hand chickenfeed ", game.State());
        game.Do("drag chickenfeed chickenpet1 chickenpet2");
        string state = game.State();
        Assert.Equal(0, PlayerPrefs.GetInt("chickenfeed"));
        Assert.Contains("chickenpet1 stage 2 ", state);
        Assert.Contains("chickenpet2 stage 2 ", state);
        Assert.Equal(1, PlayerPrefs.GetInt("tut2"));
        Assert.Contains("mode tutorial step 0 hand ShowMenu ", state);
    }

    [Fact]
    public void TutorialThreeBuysTheFeedMillAndComesBackAfterARestart()
    {
        using Game game = new Game();
        TutorialOne(game);
        TutorialTwo(game);
        game.Restart();
        Assert.Contains("mode tutorial step 0 hand ShowMenu ", game.State());
        game.Do("click ShowMenu");
        Assert.Contains("hand feedmillFactory ", game.State());
        // During tutorial three a field drag gives no output, but nothing is bought.
        Assert.Equal("", game.Do("drag field 0,1"));
        Assert.DoesNotContain("field7", game.State());
        game.Do("drag feedmillFactory 0,1");
        string state = game.State();
        Assert.Contains("feedmillFactory1 makes - at 0,1", state);
        Assert.Equal(1, PlayerPrefs.GetInt("tut3"));
        Assert.Contains("hand feedmillFactory1 ", state);
        Assert.DoesNotContain("Menu[", state);
        game.Restart();
        // The hand and the camera return to the mill after a restart.
        Assert.Contains("mode tutorial step 0 hand feedmillFactory1 camera 0,1", game.State());
    }

    [Fact]
    public void TutorialFourQueuesChickenFeedAndEndsTheTutorials()
    {
        using Game game = new Game();
        TutorialOne(game);
        TutorialTwo(game);
        game.Do("click ShowMenu", "drag feedmillFactory 0,1", "tap feedmillFactory1");
        Assert.Contains("hand chickenfeedproduct ", game.State());
        game.Do("drag chickenfeedproduct feedmillFactory1");
        string state = game.State();
        // Queuing chicken feed starts a five-minute job.
        Assert.Contains("feedmillFactory1 makes chickenfeedproduct 5m left", state);
        Assert.Equal(1, PlayerPrefs.GetInt("tut4"));
        // With tut4 set, the mode becomes playing.
        Assert.Contains("mode playing step 0 hand finishProgress ", state);
    }
}
