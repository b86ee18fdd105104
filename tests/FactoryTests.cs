/*
 * Checks how a factory queues products, spends their ingredients, sells short ones for diamonds
 * and drops finished goods, using the feed mill that WithMill seeds. Each test opens the mill by
 * tapping it and queues work by dragging chickenfeedproduct onto it. It then inspects
 * game.State(), the querryFactory panel, PlayerPrefs counts and currentStore or currentBarn.
 * Finished goods appear only after Game.Expire on the mill and a short wait. Restarts check that
 * the queue, the drops and progress made while the game was closed are restored.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class FactoryTests
{
    /// <summary>
    /// Seeds one feed mill listed in nameAllFactory, along with 10 wheat and 10 corn. The mill's
    /// '@'-separated saved record names totaltimefeedmillFactory1 as its timer key. edit runs last,
    /// so a test can override any of these seeds before play starts.
    /// </summary>
    static Game WithMill(Action edit = null) => Game.Playing(() =>
    {
        PlayerPrefs.SetString("nameAllFactory", "feedmillFactory1#");
        PlayerPrefs.SetString("feedmillFactory1para", "0@0@3@@@totaltimefeedmillFactory1@0@1@0.01@1");
        PlayerPrefs.SetInt("wheat", 10);
        PlayerPrefs.SetInt("corn", 10);
        edit?.Invoke();
    });

    [Fact]
    public void TappingAFactoryShowsItsProductsQueueAndSellButton()
    {
        using Game game = WithMill();
        game.Do("tap feedmillFactory1");
        Assert.Contains("open cqFeedmill[chickenfeedproduct] querryFactory[] sale[\"0\"]", game.State());
        // Three queue slots are active, which matches the three queued products accepted in the
        // next test.
        Assert.Equal(3, GameController.gc.querryFactory.GetComponent<ShowQuery>().khung.Count(k => k.activeSelf));
    }

    [Fact]
    public void AProductQueuesUpToTheFactorysLimitAndSpendsItsIngredients()
    {
        using Game game = WithMill();
        game.Do("tap feedmillFactory1");
        DraggingItem product = Game.Get<DraggingItem>("chickenfeedproduct");
        // Pressing the product without dropping it shows its recipe against stock: 2 wheat and 1
        // corn, out of 10 each.
        Engine.Call(product.MouseDownObject);
        Assert.Contains("displayComponent[wheat \"2\" \"/10\" corn \"1\" \"/10\"]", game.State());
        Engine.Call(product.MouseUpObject);
        int store = GameController.currentStore;
        // The fourth drag is refused because the queue is full, so only three batches are paid
        // for. Wheat goes 10 - 3×2 = 4, corn goes 10 - 3×1 = 7, and the store holds 9 fewer units.
        game.Do("drag chickenfeedproduct feedmillFactory1", "drag chickenfeedproduct feedmillFactory1",
            "drag chickenfeedproduct feedmillFactory1", "drag chickenfeedproduct feedmillFactory1");
        string state = game.State();
        Assert.Contains("feedmillFactory1 makes chickenfeedproduct,chickenfeedproduct,chickenfeedproduct 5m left", state);
        Assert.Contains("querryFactory[chickenfeed chickenfeed chickenfeed]", state);
        Assert.Equal(4, PlayerPrefs.GetInt("wheat"));
        Assert.Equal(7, PlayerPrefs.GetInt("corn"));
        Assert.Equal(store - 9, GameController.currentStore);
    }

    [Fact]
    public void AShortIngredientCanBeBoughtForTwoDiamondsAUnit()
    {
        using Game game = WithMill(() => PlayerPrefs.SetInt("wheat", 1));
        game.Do("tap feedmillFactory1", "drag chickenfeedproduct feedmillFactory1");
        // With 1 of 2 wheat, one unit is short and costs 2 diamonds. Nothing gets queued, so the
        // mill reports "makes -".
        Assert.Contains("displayBuyComponent[wheat \"1\" \"2\" buyOK buyClose]", game.State());
        Assert.Contains("makes -", game.State());
        PlayerPrefs.SetInt("diamond", 1);
        game.Do("click buyOK");
        Assert.Contains("warn Not Enough Diamond", game.State());
        PlayerPrefs.SetInt("diamond", 150);
        int store = GameController.currentStore;
        game.Do("click buyOK");
        Assert.Equal(2, PlayerPrefs.GetInt("wheat"));
        // Buying covers only the shortfall: wheat rises from 1 to 2, 2 of the 150 diamonds are
        // spent, and the store gains the one unit bought.
        Assert.Equal(148, PlayerPrefs.GetInt("diamond"));
        Assert.Equal(store + 1, GameController.currentStore);
        game.Do("drag chickenfeedproduct feedmillFactory1", "click buyClose");
        // buyClose hides the purchase panel again.
        Assert.DoesNotContain("displayBuyComponent", game.State());
    }

    [Fact]
    public void FinishedProductsDropBesideTheFactoryAndGoToTheBarn()
    {
        using Game game = WithMill();
        game.Do("tap feedmillFactory1", "drag chickenfeedproduct feedmillFactory1", "drag chickenfeedproduct feedmillFactory1");
        // Each queued product gets its own round of expiry and waiting, so both come out.
        Game.Expire("feedmillFactory1");
        game.Do("wait 0.1");
        Game.Expire("feedmillFactory1");
        game.Do("wait 0.1");
        FactoryController mill = Game.Get<FactoryController>("feedmillFactory1");
        Assert.Equal(2, mill.myproduct.Count);
        // Successive drops sit 0.6 apart along x beside the mill.
        Assert.Contains("drop chickenfeed from feedmillFactory1 at 1.6,0.2", game.State());
        Assert.Contains("drop chickenfeed from feedmillFactory1 at 2.2,0.2", game.State());
        int barn = GameController.currentBarn;
        game.Do("tap " + mill.myproduct[0].name);
        Assert.Equal(3, PlayerPrefs.GetInt("chickenfeed"));
        Assert.Equal(barn + 1, GameController.currentBarn);
        Assert.Single(mill.myproduct);
        Assert.Single(GameController.gc.productList);

        // Setting the barn count to its capacity fills the barn, so the next tap only warns and
        // the drop stays in productList.
        GameController.currentBarn = PlayerPrefs.GetInt("totalBarn");
        game.Do("tap " + mill.myproduct[0].name);
        Assert.Contains("warn Barn Full", game.State());
        Assert.Single(GameController.gc.productList);
    }

    [Fact]
    public void DropsAndTheQueueComeBackAfterARestart()
    {
        using Game game = WithMill();
        game.Do("tap feedmillFactory1", "drag chickenfeedproduct feedmillFactory1", "drag chickenfeedproduct feedmillFactory1");
        Game.Expire("feedmillFactory1");
        game.Do("wait 0.1", "pause");
        // After the pause, each drop's name is a PlayerPrefs key holding its factory and product.
        // After the restart, that drop is back at the same spot.
        Assert.Equal("feedmillFactory1@chickenfeed@", PlayerPrefs.GetString(GameController.gc.productList[0].name));
        game.Restart();
        string state = game.State();
        Assert.Contains("feedmillFactory1 makes chickenfeedproduct ", state);
        Assert.Contains("drop chickenfeed from feedmillFactory1 at 1.6,0.2", state);
        Assert.Single(Game.Get<FactoryController>("feedmillFactory1").myproduct);
    }

    [Fact]
    public void ProductsFinishedWhileTheGameWasClosedComeOutAtTheStart()
    {
        using Game game = WithMill();
        game.Do("tap feedmillFactory1", "drag chickenfeedproduct feedmillFactory1", "drag chickenfeedproduct feedmillFactory1");
        // Restarting with the timer key three minutes ahead leaves the second product at 3m left
        // next to the first drop. Restarting with the key expired finishes it while the game was
        // closed, so the queue is empty and two drops remain.
        game.Restart(() => DateTimeUtils.GetInstance().PutDateTime(DateTime.Now.AddMinutes(3), "totaltimefeedmillFactory1"));
        Assert.Contains("feedmillFactory1 makes chickenfeedproduct 3m left ", game.Do("wait 1", "state"));
        Assert.Single(GameController.gc.productList);
        game.Restart(() => Game.Expire("totaltimefeedmillFactory1"));
        string state = game.State();
        Assert.Contains("feedmillFactory1 makes - ", state);
        Assert.Equal(2, GameController.gc.productList.Count);
    }
}
