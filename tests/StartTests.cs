/*
 * Checks a new farm's start: its money and level, tutorial one with the hand on field4, six ripe
 * wheat fields and a pen with two ripe chickens, and a reset to the same start while tutorial one
 * is unfinished.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void NewFarmStartsInTutorialOneAndStartsAfreshWhileItIsUnfinished()
    {
        using Game game = new Game();
        string state = game.State();
        Assert.StartsWith("gold 5000 diamond 150 level 1 ", state);
        Assert.Contains("mode tutorial step 0 hand field4 ", state);
        for (int i = 1; i <= 6; i++)
        {
            Assert.Contains("field" + i + " stage 3 wheat ", state);
        }
        Assert.Contains("chickenCage1 stage 0 pets 2 ", state);
        Assert.Contains("chickenpet1 stage 3 egg in chickenCage1 ", state);
        Assert.Contains("chickenpet2 stage 3 egg in chickenCage1 ", state);

        // Harvesting field4 adds 2 wheat to the 3 held, giving 5.
        game.Do("tap field4", "drag thuhoachRuong field4");
        Assert.Equal(5, PlayerPrefs.GetInt("wheat"));
        // tut1 is still unset, so the restart builds the starting farm again: wheat goes back to 3
        // and field4 is ripe again.
        game.Restart();
        Assert.Equal(3, PlayerPrefs.GetInt("wheat"));
        Assert.Contains("field4 stage 3 wheat ", game.State());
    }
}
