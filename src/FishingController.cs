/*
 * Runs a fishing spot where a boat is out while the timer saved under the object's name still has
 * minutes left. Update shows the boat sprite chosen by nameBoat during the trip. Once the timer is
 * done, it spawns a single fishmeat drop tagged with that boat and clears nameBoat. nameBoat is
 * saved on quit or pause and reloaded in Start, so a trip that ends while the game is closed still
 * pays out after a restart.
 */
using System.Collections.Generic;
using UnityEngine;

public class FishingController : FarmObject
{
    public List<Sprite> boatSprites;
    public SpriteRenderer boat;
    public string nameBoat;
    bool finish;
    int num;
    public Transform pointCake;
    void Start()
    {
        nameBoat = PlayerPrefs.GetString("nameboat" + gameObject.name);
        boat.gameObject.SetActive(false);
    }
    void Update()
    {
        // A nameBoat outside the three known names leaves the previous sprite in place.
        if (DateTimeUtils.GetInstance().GetDurationMinute(PlayerPrefs.GetString(gameObject.name)) > 0)
        {
            boat.gameObject.SetActive(true);
            switch (nameBoat)
            {
                case "boatsmall":
                    boat.sprite = boatSprites[0];
                    break;
                case "boatnormal":
                    boat.sprite = boatSprites[1];
                    break;
                case "boatbig":
                    boat.sprite = boatSprites[2];
                    break;
            }
        }
        else
        {
            // finish is set and cleared in the same frame; the empty nameBoat is what stops
            // further drops.
            finish = true;
            if (finish && nameBoat != string.Empty)
            {
                GameObject a = Instantiate(GameController.gc.itemDropCollect);
                a.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/AllItem/" + "fishmeat");
                a.name = "fishmeat" + gameObject.name + System.DateTime.Now;
                a.GetComponent<ItemDrop>().MyParent = gameObject;
                a.GetComponent<ItemDrop>().nameOfproduct = "fishmeat";
                a.GetComponent<ItemDrop>().nameBoat = nameBoat;
                GameController.gc.productList.Add(a);
                finish = false;
                nameBoat = string.Empty;
                boat.gameObject.SetActive(false);
            }

        }
    }
    public void OnMouseDown()
    {
        if (GameController.gs == GameController.GameStage.playing)
        {
            if (!GameController.moveObj)
            {
                GameController.gc.DontShowCQ();
                GameController.gc.DontShowTable();
            }
        }

    }

    public void OnMouseUp()
    {
        if (GameController.gs == GameController.GameStage.playing)
        {
            if (!GameController.moveObj)
            {
                // From level 25 up, an idle spot opens the fishing panel and a running trip shows
                // the time bar.
                if (PlayerPrefs.GetInt("level") >= 25)
                {
                    if (DateTimeUtils.GetInstance().GetDurationMinute(PlayerPrefs.GetString(gameObject.name)) <= 0)
                    {
                        GameController.gc.ShowCQ(GameController.gc.fishingGUI, gameObject, 0, 2);
                    }
                    else
                    {
                        GameController.gc.ShowCQ(GameController.gc.timeBar, gameObject, 0f, 1);
                    }
                }
                else
                {
                    GameController.gc.DisplayWarningText("Require Level 25 To Unlock", gameObject, 0, 1);
                }
            }
        }
    }


    /// <summary>
    /// Saves the boat name, empty once its catch has dropped, so Start does not spawn it twice.
    /// </summary>
    public void OnApplicationQuit()
    {
        PlayerPrefs.SetString("nameboat" + gameObject.name, nameBoat);
    }
    public void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            OnApplicationQuit();
        }
    }
}
