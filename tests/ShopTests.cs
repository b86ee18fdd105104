/*
 * Checks the shop menu: its item list with price and level, opening and closing, and buying each
 * kind of object by dragging it from the menu onto the ground or, for a chicken, onto a pen.
 * Purchases must be paid for, named by count, placed and saved, and the tests check that each one
 * loads again after a restart. A purchase is refused for a blocked spot, missing money or too low
 * a level.
 */
using UnityEngine;
using Xunit;

public class ShopTests
{
    [Fact]
    public void TheMenuButtonOpensAndClosesTheShop()
    {
        using Game game = Game.Playing();
        game.Do("click ShowMenu");
        // Each entry lists the name, the price with its currency and the level that unlocks it.
        Assert.Contains("Menu[field:10gold:level1 chickenCage:150gold:level1 chickenpet:50gold:level1 feedmillFactory:100gold:level1 "
            + "appletree:80gold:level2 bench:5diamond:level1 WaterMachine:20diamond:level3]", game.State());
        // The inTable flag is set while the menu is open and cleared when it closes.
        Assert.True(GameController.inTable);
        game.Do("click ShowMenu");
        Assert.DoesNotContain("Menu[", game.State());
        Assert.Equal("MenuAnimClose", MenuController.mc.anim.state);
        Assert.False(GameController.inTable);
    }

    [Fact]
    public void ABoughtFieldIsPaidNamedPlacedAndSaved()
    {
        using Game game = Game.Playing();
        // A drag from the menu to a free spot buys the item and closes the menu.
        game.Do("click ShowMenu", "drag field 6,-2");
        string state = game.State();
        // 5000 - 10 for a field = 4990.
        Assert.StartsWith("gold 4990 ", state);
        // Six fields already exist, so the new one is numbered 7.
        Assert.Contains("field7 stage 1 at 6,-2", state);
        Assert.DoesNotContain("Menu[", state);
        Field field = Game.Get<Field>("field7");
        Assert.Equal(7, field.Index);
        Assert.Equal(1, field.priceSell);
        game.Restart();
        Assert.Contains("field7 stage 1 at 6,-2", game.State());
    }

    [Fact]
    public void EveryKindOfObjectIsBoughtAsNewAndLoadsAgain()
    {
        using Game game = Game.Playing(() => PlayerPrefs.SetInt("level", 3));
        // Level 3 unlocks every listed item, including the water machine.
        game.Do("click ShowMenu", "drag appletree 6,-2", "click ShowMenu", "drag feedmillFactory 0,1", "click ShowMenu", "drag chickenCage -6,-1",
            "click ShowMenu", "drag bench 7,-2.5", "click ShowMenu", "drag WaterMachine 8,-2");
        string state = game.State();
        // Gold: 5000 - 80 - 100 - 150 = 4670. Diamonds: 150 - 5 - 20 = 125.
        Assert.StartsWith("gold 4670 diamond 125 ", state);
        // A new tree starts at stage 1 with no harvests and a full 900-minute timer.
        Assert.Contains("appletree1 stage 1 harvests 0/3 frame appletree1 900m left at 6,-2", state);
        Assert.Contains("feedmillFactory1 makes - at 0,1", state);
        Assert.Contains("chickenCage2 stage 0 pets 0 at -6,-1", state);
        Assert.Contains("bench1 xoay 0 at 7,-2.5", state);
        Assert.Contains("WaterMachine1 waters - at 8,-2", state);
        FactoryController mill = Game.Get<FactoryController>("feedmillFactory1");
        // The factory's timer key is made from its name.
        Assert.Equal("totaltimefeedmillFactory1", mill.keyTotalTime);
        Assert.Equal(3, mill.numberQuerry);
        Assert.Equal(50, mill.priceSell);
        game.Restart();
        state = game.State();
        Assert.Contains("appletree1 stage 1 harvests 0/3 frame appletree1 900m left at 6,-2", state);
        Assert.Contains("feedmillFactory1 makes - at 0,1", state);
        Assert.Contains("chickenCage2 stage 0 pets 0 at -6,-1", state);
        Assert.Contains("bench1 xoay 0 at 7,-2.5", state);
        Assert.Contains("WaterMachine1 waters - at 8,-2", state);
        Assert.Equal("totaltimefeedmillFactory1", Game.Get<FactoryController>("feedmillFactory1").keyTotalTime);
        // Names with no saved data are added to two lists. The load must still reach the other
        // objects, and disposing the game fails the test if this logs an error.
        game.Restart(() =>
        {
            PlayerPrefs.SetString("nameAllField", PlayerPrefs.GetString("nameAllField") + "field7#");
            PlayerPrefs.SetString("nameAllWaterMachine", PlayerPrefs.GetString("nameAllWaterMachine") + "WaterMachine2#");
        });
        Assert.Contains("chickenCage2 stage 0 pets 0 at -6,-1", game.State());
    }

    [Fact]
    public void AChickenIsBoughtIntoAPenWithAFreeSlot()
    {
        using Game game = Game.Playing();
        // Dropping a chicken on the ground buys nothing.
        game.Do("click ShowMenu", "drag chickenpet 6,-2");
        Assert.DoesNotContain("chickenpet3", game.State());
        game.Do("drag chickenpet chickenCage1");
        string state = game.State();
        // 5000 - 50 for a chicken = 4950.
        Assert.StartsWith("gold 4950 ", state);
        Assert.Contains("chickenpet3 stage 1 egg in chickenCage1 ", state);
        CageController pen = Game.Get<CageController>("chickenCage1");
        PetController pet = Game.Get<PetController>("chickenpet3");
        // The pen had six free slots with two chickens, and now has five.
        Assert.Equal(5, pen.slot.Count);
        Assert.Equal(3, pen.numPet);
        // The new chicken is placed on the slot it took.
        Assert.Equal(pet.myslot.position, pet.transform.position);
        game.Restart();
        Assert.Contains("chickenpet3 stage 1 egg in chickenCage1 ", game.State());
        Assert.Equal(5, Game.Get<CageController>("chickenCage1").slot.Count);
    }

    [Fact]
    public void NothingIsBoughtWhereItCantStandOrWithoutTheMoneyOrTheLevel()
    {
        using Game game = Game.Playing(() => PlayerPrefs.SetInt("diamond", 0));
        // The spot 4,-1 is refused, and the tree needs level 2 while the farm is at level 1.
        game.Do("click ShowMenu", "drag field 4,-1", "drag appletree 6,-2");
        Assert.StartsWith("gold 5000 ", game.State());
        Assert.DoesNotContain("field7", game.State());
        Assert.DoesNotContain("appletree1", game.State());
        game.Do("drag bench 6,-2");
        // The bench costs 5 diamonds and none are held.
        Assert.Contains("warn Not Enough Diamond", game.State());
        // Five gold is less than a field's price of 10.
        PlayerPrefs.SetInt("gold", 5);
        game.Do("drag field 6,-2");
        string state = game.State();
        Assert.Contains("warn Not Enough Gold", state);
        Assert.DoesNotContain("field7", state);
        Assert.DoesNotContain("bench1", state);
    }
}
