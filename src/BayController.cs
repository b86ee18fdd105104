/*
 * Runs one boat build at a time. AddBoat takes the index-paired component counts out of stock,
 * puts the product in nameBoat and saves its finish time under this object's name. Update turns
 * that build into a collectable drop once the time has passed. nameBoat is the only build state:
 * empty means idle, and it is saved on quit or pause and restored in Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The bay builds one boat at a time. A boat item dragged from boatGUI and released on the bay
/// (GameController.Update calls AddBoat) is built when all its components are in stock; otherwise
/// the buy panel lists what is missing. The finished boat comes out as a drop at pointCake.
/// </summary>
public class BayController : MonoBehaviour
{
    public static BayController bc;
    public bool ready;
    public List<string> nameComponent;
    public List<int> numberComponent;
    public List<string> nameComponentNotEnough;
    public List<int> numberComponentNotEnough;
    public string nameProduct;
    public float timeComplete;
    public Transform pointCake;
    // The boat being built; its finish time is saved under this object's name.
    public string nameBoat;

    void Awake()
    {
        bc = this;
        nameBoat = PlayerPrefs.GetString("nameboat" + gameObject.name);
    }

    void Update()
    {
        // Clearing nameBoat below makes this fire once per build; with timeComplete 30, the drop
        // comes on the first frame 30 minutes after AddBoat.
        if (nameBoat != string.Empty && DateTimeUtils.GetInstance().GetDurationMinute(PlayerPrefs.GetString(gameObject.name)) <= 0)
        {
            GameObject a = Instantiate(GameController.gc.itemDropCollect);
            a.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/AllItem/" + nameBoat);
            // The current time in the name sets this drop apart from earlier drops of this bay,
            // which matters because ItemDrop saves itself under its name.
            a.name = nameBoat + gameObject.name + DateTime.Now;
            a.GetComponent<ItemDrop>().MyParent = gameObject;
            a.GetComponent<ItemDrop>().nameOfproduct = nameBoat;
            GameController.gc.productList.Add(a);
            nameBoat = string.Empty;
        }
    }

    public void AddBoat()
    {
        // Builds only when nothing is missing and no boat is in progress; in every case ready is
        // cleared at the end.
        if (nameComponentNotEnough.Count == 0 && numberComponentNotEnough.Count == 0)
        {
            if (nameBoat == string.Empty)
            {
                for (int i = 0; i < nameComponent.Count; i++)
                {
                    // Needing 2 of an item held 5 times leaves 3 in stock and lowers currentBarn
                    // by 2.
                    PlayerPrefs.SetInt(nameComponent[i], PlayerPrefs.GetInt(nameComponent[i]) - numberComponent[i]);
                    GameController.gc.Inititemflydown(gameObject, nameComponent[i], numberComponent[i], i + 1, 0f, 1.5f);
                    GameController.currentBarn -= numberComponent[i];
                }
                nameBoat = nameProduct;
                DateTimeUtils.GetInstance().PutDateTime(DateTime.Now.AddMinutes(timeComplete), gameObject.name);
                GameController.gc.DontShowCQ();
            }
        }
        else
        {
            GameController.gc.displayBuyComponent.GetComponent<DisplayBuyComponent>().Init(nameComponentNotEnough, numberComponentNotEnough);
        }
        ready = false;
    }

    public void OnMouseDown()
    {
        if (GameController.gs == GameController.GameStage.playing && !GameController.moveObj)
        {
            GameController.gc.DontShowCQ();
            GameController.gc.DontShowTable();
        }
    }

    public void OnMouseUp()
    {
        if (GameController.gs == GameController.GameStage.playing && !GameController.moveObj)
        {
            if (nameBoat != string.Empty)
            {
                // A bay with a build in progress shows the timer; an idle one shows the boat list
                // to drag from.
                GameController.gc.ShowCQ(GameController.gc.timeBar, gameObject, 0, 1);
            }
            else
            {
                GameController.gc.ShowCQ(GameController.gc.boatGUI, gameObject, 1, 2);
            }
        }
    }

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
