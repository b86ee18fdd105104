/*
 * Exercises the farm's shared screens and timers: Store and Barn upgrades, the gift box, the
 * five-day gift, mailbox ads, the daily reset, levelling, settings and the camera. Tests act
 * through game.Do commands and check game.State() text, PlayerPrefs and GameController fields.
 * Game.Expire on a PlayerPrefs time key, followed by a wait or a Restart, sets off the daily and
 * gift timers without real delay.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class FarmTests
{
    [Fact]
    public void TheStoreAndBarnShowTheirItemsAndUpgradeWithTheirMaterials()
    {
        using Game game = Game.Playing();
        game.Do("tap Store");
        Assert.Contains("storeGUI[wheat=3 corn=3 weed=3 \"12/75\" upgrade storeClose]", game.State());
        game.Do("click upgrade");
        // Each Store upgrade material needs one unit and none are held. The upgrade therefore
        // fails on the first one, nail, and capacity stays at 75.
        Assert.Contains("upgradeStoreGUI[nail \"0/1\"! screw \"0/1\"! plank \"0/1\"! upgradeStore upgradeClose]", game.State());
        game.Do("click upgradeStore");
        Assert.Contains("warn Not Enough nail", game.State());
        Assert.Equal(75, PlayerPrefs.GetInt("totalStore"));

        PlayerPrefs.SetInt("screwdriver", 1);
        PlayerPrefs.SetInt("wood", 1);
        PlayerPrefs.SetInt("tape", 1);
        // The Barn upgrade succeeds with the screwdriver, wood and tape seeded above, one of each.
        // It spends the tape, sets numberupgradebarn to 2 and leaves a capacity of 75.
        game.Do("click upgradeClose", "tap Barn", "click upgrade", "click upgradeStore");
        Assert.Equal(75, PlayerPrefs.GetInt("totalBarn"));
        Assert.Equal(2, PlayerPrefs.GetInt("numberupgradebarn"));
        Assert.Equal(0, PlayerPrefs.GetInt("tape"));
        Assert.Contains("barn 6/75", game.State());
    }

    [Fact]
    public void TheGiftBoxGivesOneItemAndComesBackThirtySecondsLater()
    {
        using Game game = Game.Playing();
        MotherBox spawner = GameObject.Find("GiftBox").GetComponent<MotherBox>();
        // The box starts at one of the spawner's spots.
        Assert.Contains(spawner.spots, s => s.position == spawner.box.transform.position);
        int barn = GameController.currentBarn;
        game.Do("tap giftbox", "wait 1");
        Assert.DoesNotContain("giftbox", game.State());
        Assert.Equal(barn + 1, GameController.currentBarn);
        // The thresholds treat saw and shovel as starting at 2 and boom at 3, with every other
        // item at 0. The check therefore passes only when the box's item rose above its start.
        Assert.Contains(new Box().nameRandom, n => PlayerPrefs.GetInt(n) > (n == "saw" || n == "shovel" ? 2 : n == "boom" ? 3 : 0));
        // After 29 seconds the box is still gone, and by 31 seconds it is back, so it returns
        // after about 30.
        game.Do("wait 28");
        Assert.DoesNotContain("giftbox", game.State());
        game.Do("wait 2");
        Assert.Contains("giftbox at ", game.State());
    }

    [Fact]
    public void TheDailyGiftComesOnceADayForFiveDays()
    {
        using Game game = Game.Playing(() => PlayerPrefs.SetInt("currentDay", 0));
        // Starting with currentDay 0 gives DAY 1 at once: 2 nails, 5001 gold and a barn count of
        // 15. A restart without expiry gives nothing, and expiring daygift gives DAY 2, worth 200
        // gold.
        Assert.Contains("gift5dayGUI[\"DAY 1\" giftClose]", game.State());
        Assert.Equal(2, PlayerPrefs.GetInt("nail"));
        Assert.Equal(5001, PlayerPrefs.GetInt("gold"));
        Assert.Equal(15, GameController.currentBarn);
        game.Do("click giftClose");
        Assert.DoesNotContain("gift5dayGUI", game.State());
        game.Restart();
        Assert.DoesNotContain("gift5dayGUI", game.State());
        game.Restart(() => Game.Expire("daygift"));
        Assert.Contains("gift5dayGUI[\"DAY 2\" giftClose]", game.State());
        Assert.Equal(5201, PlayerPrefs.GetInt("gold"));
    }

    [Fact]
    public void TheMailboxGivesTenDiamondsAnAdThreeTimesADay()
    {
        using Game game = Game.Playing();
        game.Do("click mailbox");
        Assert.Contains("mailboxGUI[mailboxAd \"click advertising to get 10 diamonds\" mailboxClose]", game.State());
        game.Do("click mailboxAd", "click mailbox", "click mailboxAd", "click mailbox", "click mailboxAd", "click mailbox");
        // Three ad views add 10 diamonds each. After the third, the mailbox offers no ad and shows
        // the expired message instead.
        Assert.Equal(180, PlayerPrefs.GetInt("diamond"));
        Assert.Contains("mailboxGUI[\"Ad expired this day\" mailboxClose]", game.State());
    }

    [Fact]
    public void TheDailyResetClearsTheDaysCountsOnceADay()
    {
        using Game game = Game.Playing(() =>
        {
            PlayerPrefs.SetInt("giftbox", 100);
            PlayerPrefs.SetInt("numberviewads", 3);
            PlayerPrefs.SetInt("diamondspend", 7);
        });
        // The seeded counts stay untouched until the reset key expires.
        Assert.Equal(3, PlayerPrefs.GetInt("numberviewads"));
        Game.Expire("reset");
        game.Do("wait 0.1");
        Assert.Equal(0, PlayerPrefs.GetInt("giftbox"));
        Assert.Equal(0, PlayerPrefs.GetInt("numberviewads"));
        Assert.Equal(0, PlayerPrefs.GetInt("diamondspend"));
        game.Do("tap giftbox");
        Assert.DoesNotContain("boxGUI", game.State());
        Assert.Equal(0, PlayerPrefs.GetInt("giftbox"));
        // The next reset is set about a day ahead, 1440 minutes, with two minutes of slack for
        // elapsed time and rounding.
        Assert.InRange(DateTimeUtils.GetInstance().GetDurationMinute(PlayerPrefs.GetString("reset")), 1438, 1440);
    }

    [Fact]
    public void ExpRaisesTheLevelOneAFrameWithItsReward()
    {
        using Game game = Game.Playing();
        // The 36 exp is enough for two level-ups, both done within the 0.1-second wait. Their gold
        // rewards, 40 and 60, are added, and 1 of 50 exp is left at level 3.
        GameController.currentExp = 36;
        game.Do("wait 0.1");
        string state = game.State();
        Assert.Contains("level 3 exp 1/50", state);
        Assert.Equal(5000 + 40 + 60, PlayerPrefs.GetInt("gold"));
        Assert.Equal(152, PlayerPrefs.GetInt("diamond"));
        Assert.Equal(5, PlayerPrefs.GetInt("corn"));
        Assert.Contains("store 16/75", state);
        Assert.Contains("levelUp[levelUpClose]", state);
        game.Do("click levelUpClose");
        Assert.DoesNotContain("levelUp", game.State());
        // At level 32 the next level needs 17150 exp.
        game.Restart(() => PlayerPrefs.SetInt("level", 32));
        Assert.Contains("level 32 exp 1/17150", game.State());
    }

    [Fact]
    public void SettingsMuteAndAreRememberedAcrossARestart()
    {
        using Game game = Game.Playing();
        // Console.Error is swapped for a StringWriter to catch the ad log lines written by Rate
        // and Share. It is restored in finally, so stderr comes back even if a click throws.
        TextWriter log = Console.Error;
        StringWriter ads = new StringWriter();
        Console.SetError(ads);
        try
        {
            game.Do("click SettingBtn", "click SoundBtn", "click MusicBtn", "click Rate", "click Share");
        }
        finally
        {
            Console.SetError(log);
        }
        Assert.Contains("ad: store page to rate the game", ads.ToString());
        Assert.Contains("ad: share link", ads.ToString());
        Assert.Contains("Setting[SoundBtn soundOff MusicBtn musicOff Rate Share]", game.State());
        Assert.True(GameController.gc.soundController.mute);
        // Both sound and music stay muted across the restart. Toggling sound again unmutes it, and
        // the second SettingBtn click closes the panel.
        game.Restart();
        Assert.True(GameController.gc.soundController.mute);
        Assert.True(GameController.gc.bgMusic.mute);
        game.Do("click SettingBtn", "click SoundBtn", "click SettingBtn");
        Assert.False(GameController.gc.soundController.mute);
        Assert.DoesNotContain("Setting[", game.State());
    }

    [Fact]
    public void TheCameraPansWithinItsBoundsAndEasesTowardTappedObjects()
    {
        using Game game = Game.Playing();
        game.Do("move 3,1 0,1");
        // Dragging from 3,1 to 0,1 moves the camera only along x, and y stays at -1.
        Assert.InRange(Camera.main.transform.position.x, 4, 8);
        Assert.Equal(-1, Camera.main.transform.position.y);
        game.Do("move 3,1 -20,1", "move 3,1 -20,1", "move 3,1 -20,1", "move 3,1 -20,1");
        // Four long drags stop at x 16.75, the pan limit in that direction.
        Assert.Contains("camera 16.75,-1", game.State());
        game.Do("tap rock2", "wait 3");
        // Tapping rock2 eases the camera during the 3-second wait to 10.19, -0.25.
        Assert.Contains("camera 10.19,-0.25", game.State());
    }
}
