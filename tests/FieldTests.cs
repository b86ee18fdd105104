/*
 * Plays the farm's fields, chickens, timer popup, sales and move mode through Game's text
 * commands, then checks the text returned by "state", the PlayerPrefs keys and the live
 * components. Each test starts a farm past the tutorials, optionally editing PlayerPrefs first.
 * Some tests restart the game in the middle to prove that what was played was saved and loads
 * again. Disposing the game fails the test if the engine logged any error.
 */
using System;
using UnityEngine;
using Xunit;

public class FieldTests
{
    [Fact]
    public void EmptyFieldShowsTheCropsAndTheSecondListFromItsLevel()
    {
        using Game game = Game.Playing();
        // Harvesting field1 leaves it empty, so the second tap opens the planting popup instead of
        // the harvest one.
        game.Do("tap field1", "drag thuhoachRuong field1", "tap field1");
        // At the default level, wheat, corn and weed show their seed counts, and rice is listed
        // without a count.
        Assert.Contains("cqField[wheat \"5\" corn \"3\" weed \"3\" rice]", game.State());
        // A command whose target is hidden returns a "not showing" line instead of failing, so
        // this compares the whole output.
        Assert.Equal("next is not showing\n", game.Do("click next"));
        // The level is edited during the restart, before the scene loads, so the popup is built
        // for level 7.
        game.Restart(() => PlayerPrefs.SetInt("level", 7));
        game.Do("tap field1", "click next");
        // At level 7 the next button exists and swaps in a second list, which holds carrot with 0
        // seeds.
        Assert.Contains("cqField[carrot \"0\" next]", game.State());
    }

    [Fact]
    public void DraggingACropPlantsEachFieldUntilTheSeedsRunOut()
    {
        using Game game = Game.Playing(() => PlayerPrefs.SetInt("corn", 2));
        // field1 to field3 are harvested first, because only an empty field can be planted.
        game.Do("tap field1", "drag thuhoachRuong field1 field2 field3", "tap field1");
        // An empty output means every step of the drag was carried out without a "not showing" or
        // similar message.
        Assert.Equal("", game.Do("drag corn field1 field2 field3"));
        string state = game.State();
        Assert.Contains("field1 stage 2 corn ", state);
        Assert.Contains("field2 stage 2 corn ", state);
        // Only two corn seeds are set, so field3 stays at stage 1 and gets no crop.
        Assert.Contains("field3 stage 1 ", state);
        // Running out of seeds mid-drag opens the not-enough popup for the crop being dragged.
        Assert.Contains("notenoughfieldandpetGUI[corn notEnoughClose]", state);
        Assert.Equal(0, PlayerPrefs.GetInt("corn"));
        // The store starts at 12 (the tutorial test reaches 24 after twelve harvested wheat).
        // Three harvested fields add 6 and two planted seeds remove 2: 12 + 6 - 2 = 16.
        Assert.Contains("store 16/75", state);

        DraggingItem corn = Game.Get<DraggingItem>("corn");
        // While the popup is open, the dragged corn icon is left where the drag ended.
        Assert.NotEqual(corn.originPos, corn.transform.position);
        game.Do("click notEnoughClose");
        // Closing the popup puts the icon back at its origin and ends the drag state.
        Assert.Equal(corn.originPos, corn.transform.position);
        Assert.False(GameController.dragItem);
        // The field that got no seed must not keep readyToGrow set, or it could be planted later
        // without a drag.
        Assert.False(Game.Get<Field>("field3").readyToGrow);
        Assert.DoesNotContain("notenough", game.State());
    }

    [Fact]
    public void AGrowingFieldShowsItsFrameByTimeLeftAndRipensAcrossARestart()
    {
        using Game game = Game.Playing(() => PlayerPrefs.SetInt("level", 2));
        // Level 2 is needed for rice to be plantable.
        game.Do("tap field1", "drag thuhoachRuong field1", "tap field1", "drag rice field1");
        Assert.Contains("field1 stage 2 rice frame rice2 20m left", game.State());
        // Moving the saved end time to five minutes ahead makes the field pick its frame from the
        // time left: rice2 at 20 minutes, rice3 at 5.
        DateTimeUtils.GetInstance().PutDateTime(DateTime.Now.AddMinutes(5), "field1");
        // A short wait lets the field's update read the new end time before the state is taken.
        Assert.Contains("field1 stage 2 rice frame rice3 5m left", game.Do("wait 0.1", "state"));
        // The timer is expired inside the restart edit, so the field loads already ripe.
        game.Restart(() => Game.Expire("field1"));
        Assert.Contains("field1 stage 3 rice frame ricefull", game.State());
        game.Do("tap field1", "drag thuhoachRuong field1");
        // The rice harvest is added to the "rice" key.
        Assert.Equal(4, PlayerPrefs.GetInt("rice"));
    }

    [Fact]
    public void HarvestNeedsTwoFreePlacesInTheStore()
    {
        using Game game = Game.Playing(() => PlayerPrefs.SetInt("currentStore", 74));
        // The store is set to 74 of 75, leaving one free place, but a harvest needs two.
        game.Do("tap field1", "drag thuhoachRuong field1");
        string state = game.State();
        Assert.Contains("field1 stage 3 wheat", state);
        // The harvest is refused with a warning, and the field stays ripe at stage 3.
        Assert.Contains("warn Store Full", state);
        // Wheat stays at the starting 3 because nothing was added.
        Assert.Equal(3, PlayerPrefs.GetInt("wheat"));
    }

    [Fact]
    public void ChickensAreFedWanderAndAreCollectedWhenFull()
    {
        using Game game = Game.Playing();
        game.Do("tap chickenpet1");
        Assert.Contains("cqCage[thuhoachPet chickenfeed \"2\"]", game.State());
        // Both chickens are collected first; only chickenpet1 is fed.
        game.Do("drag thuhoachPet chickenpet1 chickenpet2", "tap chickenCage1", "drag chickenfeed chickenpet1");
        string state = game.State();
        Assert.Contains("chickenpet1 stage 2 egg in chickenCage1 20m left", state);
        Assert.Contains("barn 10/50", state);
        // Feeding one chicken takes one of the two feed items.
        Assert.Equal(1, PlayerPrefs.GetInt("chickenfeed"));

        PetController pet = Game.Get<PetController>("chickenpet1");
        CageController pen = Game.Get<CageController>("chickenCage1");
        Vector3 start = pet.transform.position;
        // Twenty seconds let a fed chicken walk from its starting spot.
        game.Do("wait 20");
        Assert.NotEqual(start, pet.transform.position);
        // The pen keeps a list of free slots. With two chickens in it there are six; a sale raises
        // this to seven and a purchase lowers it to five.
        Assert.Equal(6, pen.slot.Count);
        // The slot a chicken stands on is taken out of the free list while it is held.
        Assert.DoesNotContain(pen.slot, s => s == pet.myslot);

        // Expiring the pet's timer makes the egg ready without waiting twenty minutes.
        Game.Expire("chickenpet1");
        game.Do("wait 0.1", "tap chickenCage1", "drag thuhoachPet chickenpet1");
        // The first collection gave 2 eggs and this one adds 1, giving 3.
        Assert.Equal(3, PlayerPrefs.GetInt("egg"));
        // After collection the chicken goes back to stage 1 and must be fed again.
        Assert.Contains("chickenpet1 stage 1 ", game.State());
    }

    [Fact]
    public void CollectingNeedsAPlaceInTheBarn()
    {
        using Game game = Game.Playing(() => PlayerPrefs.SetInt("currentBarn", 50));
        // A full barn at 50 of 50 blocks collection.
        game.Do("tap chickenCage1", "drag thuhoachPet chickenpet1");
        string state = game.State();
        // The chicken stays at stage 3 with its egg still uncollected.
        Assert.Contains("chickenpet1 stage 3 ", state);
        Assert.Contains("warn Barn Full", state);
    }

    [Fact]
    public void TheTimerPopupFinishesForADiamondEachTenMinutes()
    {
        using Game game = Game.Playing(() => PlayerPrefs.SetInt("level", 2));
        // The last tap on the growing field opens its timer popup with the finish button.
        game.Do("tap field1", "drag thuhoachRuong field1", "tap field1", "drag rice field1", "tap field1");
        string state = game.State();
        // Planting starts a 20-minute timer, so the bar reads 19 minutes and some fifty seconds.
        Assert.Contains("timeBar[\"19m 5", state);
        Assert.Contains("hand finishProgress ", state);
        game.Do("click finishProgress");
        // At one diamond per started ten minutes, just under 20 minutes costs 2, so 150 - 2 = 148.
        Assert.Equal(148, PlayerPrefs.GetInt("diamond"));
        // Each paid finish on a field is counted under this key.
        Assert.Equal(1, PlayerPrefs.GetInt("finishprogressField"));
        Assert.Contains("field1 stage 3 rice", game.State());

        // Tapping the fed chicken opens the same popup for the pet's timer.
        game.Do("tap chickenCage1", "drag thuhoachPet chickenpet1", "tap chickenCage1", "drag chickenfeed chickenpet1", "tap chickenpet1");
        Assert.Contains("hand finishProgress", game.State());
        // One diamond is less than the price of a 20-minute timer.
        PlayerPrefs.SetInt("diamond", 1);
        game.Do("click finishProgress");
        state = game.State();
        Assert.Contains("warn Not Enough Diamond", state);
        Assert.Contains("chickenpet1 stage 2 ", state);
        // The refused finish is not counted, and the chicken stays at stage 2.
        Assert.Equal(0, PlayerPrefs.GetInt("finishprogressPet"));
    }

    [Fact]
    public void SellingAChickenPaysItsPriceAndFreesItsSlot()
    {
        using Game game = Game.Playing();
        // A tap on a chicken offers it for sale at 70.
        game.Do("tap chickenpet2");
        Assert.Contains("sale[\"70\"]", game.State());
        game.Do("click sale");
        string state = game.State();
        // 5000 starting gold + 70 = 5070.
        Assert.StartsWith("gold 5070 ", state);
        Assert.DoesNotContain("chickenpet2", state);
        // The pen's count drops to one chicken, and its slot goes back to the free list.
        Assert.Contains("chickenCage1 stage 0 pets 1 ", state);
        Assert.Equal(7, Game.Get<CageController>("chickenCage1").slot.Count);
        // The chicken's saved data is deleted, so the restart finds nothing to load.
        Assert.False(PlayerPrefs.HasKey("chickenpet2para"));
        game.Restart();
        Assert.DoesNotContain("chickenpet2", game.State());
    }

    [Fact]
    public void MoveModePlacesObjectsOnFreeCellsAndKeepsThem()
    {
        using Game game = Game.Playing();
        // In move mode a tap on the store still opens its window, which is closed again here.
        game.Do("click MoveBtn", "tap Store", "click storeClose");
        // Move mode hides the shop button.
        Assert.Equal("ShowMenu is not showing\n", game.Do("click ShowMenu"));
        game.Do("move field1 6,-2");
        Assert.Contains("field1 stage 3 wheat frame wheatfull at 6,-2", game.State());
        // This spot is refused, so field1 keeps its last accepted position.
        game.Do("move field1 3,-1.5");
        Assert.Contains("field1 stage 3 wheat frame wheatfull at 6,-2", game.State());
        game.Do("move Store 1,3.5");
        Assert.Contains("Store at 1,3.5", game.State());

        game.Do("tap chickenCage1");
        Field field = Game.Get<Field>("field1");
        // Run is called directly while the pen is selected. The test only checks that this leaves
        // field1 without isDrag set.
        game.host.Run("move field1 3,-1.5");
        Assert.False(field.isDrag);
        // The accepted positions are saved and loaded after the restart.
        game.Restart();
        string state = game.State();
        Assert.Contains("field1 stage 3 wheat frame wheatfull at 6,-2", state);
        Assert.Contains("Store at 1,3.5", state);
    }
}
