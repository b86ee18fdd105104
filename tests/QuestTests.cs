/*
 * Checks the quest board: quests created for a new farm, the board listing and need rows, delivery
 * by the car and its reward on return, refusal when an item is short, and a removed quest's timer
 * with its diamond skip. Quests are written straight into PlayerPrefs as @-separated strings
 * before the scene loads.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class QuestTests
{
    /// <summary>
    /// The board and the car report the second and third @-fields as gold and exp: 40 and 4, or 60
    /// and 6.
    /// </summary>
    static Game WithQuests() => Game.Playing(() =>
    {
        PlayerPrefs.SetString("quest0", "Baker Lan@40@4@0@wheat:3:1#");
        PlayerPrefs.SetString("quest1", "Neighbour Tuan@60@6@0@egg:2:0#");
    });

    [Fact]
    public void ANewFarmGetsAQuestOfItsLevelForEachRow()
    {
        using Game game = new Game();
        // A new farm, still in the tutorial, fills six quest rows.
        string[] quests = Enumerable.Range(0, 6).Select(i => PlayerPrefs.GetString("quest" + i)).ToArray();
        Assert.All(quests, q => Assert.Contains(q.Split('@')[0], new[] { "Baker Lan", "Grocer Minh", "Cook Hoa" }));
        // The quests are the same after the restart, so saved quests are loaded rather than drawn
        // again.
        game.Restart(() => PlayerPrefs.SetInt("tut1", 1));
        Assert.Equal(quests, Enumerable.Range(0, 6).Select(i => PlayerPrefs.GetString("quest" + i)));
    }

    [Fact]
    public void TheBoardShowsTheQuestsAndTheSelectedOnesNeedsAgainstStock()
    {
        using Game game = WithQuests();
        game.Do("click board");
        string state = game.State();
        Assert.Contains("boardGUI[quest 0 \"Baker Lan\" \"40\" \"4\" quest 1 \"Neighbour Tuan\" \"60\" \"6\" ", state);
        // The need row shows 3 wheat wanted against 3 in stock.
        Assert.Contains("wheat \"3\" \"/3\" \"Baker Lan\"", state);
        game.Do("click quest 1");
        // The "!" marks a need the stock can't cover: 2 eggs wanted with 0 held.
        Assert.Contains("egg \"2\"! \"/0\" \"Neighbour Tuan\"", game.State());
    }

    [Fact]
    public void ADeliveredQuestSendsTheCarWhichBringsBackItsReward()
    {
        using Game game = WithQuests();
        int store = GameController.currentStore;
        game.Do("click board");
        Quest delivered = QuestBoardController.qbc.quests[0];
        game.Do("click deliver");
        Assert.Equal(0, PlayerPrefs.GetInt("wheat"));
        // Delivering takes the 3 wheat out of the store count too.
        Assert.Equal(store - 3, GameController.currentStore);
        Assert.Contains("Car gift 40 gold 4 exp", game.State());
        // The delivered row gets a new Quest object.
        Assert.NotSame(delivered, QuestBoardController.qbc.quests[0]);

        PlayerPrefs.SetInt("egg", 2);
        game.Do("click quest 1", "click deliver");
        // While the car is away, a second delivery is refused and the eggs stay.
        Assert.Contains("warn The Car Is Away", game.State());
        Assert.Equal(2, PlayerPrefs.GetInt("egg"));
        // Six seconds bring the car back, and tapping it pays the reward: 5000 + 40 gold and 4
        // exp.
        game.Do("click boardClose", "wait 6", "tap Car");
        Assert.StartsWith("gold 5040 ", game.State());
        Assert.Equal(4, GameController.currentExp);
        // The car is back at its home spot.
        Assert.Contains("Car at 10,-5", game.State());
    }

    [Fact]
    public void AQuestShortOfAnItemIsNotDelivered()
    {
        using Game game = WithQuests();
        game.Do("click board", "click quest 1", "click deliver");
        string state = game.State();
        Assert.Contains("warn Not Enough egg", state);
        Assert.Contains("Car at 10,-5", state);
        // The short quest stays in its row.
        Assert.Equal("Neighbour Tuan", QuestBoardController.qbc.quests[1].name);
    }

    [Fact]
    public void ARemovedQuestWaitsAnHourOrTenDiamondsAcrossARestart()
    {
        using Game game = WithQuests();
        game.Do("click board", "click removeQuest");
        string state = game.State();
        // A removed row keeps its quest text and shows the diamond skip button.
        Assert.Contains("quest 0 \"Baker Lan\" \"40\" \"4\" questDiamond 0 ", state);
        // The countdown starts at an hour, so it reads 59 minutes and some fifty seconds.
        Assert.Contains("\"59m 5", state);
        game.Restart();
        game.Do("click board");
        Assert.Contains("questDiamond 0 ", game.State());
        game.Do("click questDiamond 0");
        // Skipping costs ten diamonds: 150 - 10 = 140.
        Assert.Equal(140, PlayerPrefs.GetInt("diamond"));
        Assert.False(QuestBoardController.qbc.quests[0].removed);
        Assert.DoesNotContain("questDiamond", game.State());

        game.Do("click quest 1", "click removeQuest");
        // Row 1's wait is saved under this key, so expiring it ends the wait with no diamonds
        // spent.
        Game.Expire("khung1time");
        game.Do("wait 0.1");
        Assert.False(QuestBoardController.qbc.quests[1].removed);
        Assert.Equal(140, PlayerPrefs.GetInt("diamond"));
    }
}
