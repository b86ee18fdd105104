/*
 * Drives one farm animal through a cycle held in stage. In stage 1 the Hungry marker shows;
 * feeding in OnMouseOver moves it to 2 and stores a deadline under the object's name. Update moves
 * it to 3 once that deadline has passed, and collecting in OnMouseOver returns it to 1 and adds
 * product and exp. While in stage 2 the pet wanders between its cage's slot transforms. InitPet
 * restores stage, cage, position and slot from an '@'-separated PlayerPrefs string that
 * OnApplicationQuit and OnApplicationPause write back, and taps open panels, the sale button and
 * tutorial steps through GameController.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Xml.Serialization;
using System;

public class PetController : FarmObject
{
    /// <summary>
    /// sp is recolored and re-layered every frame in Update, so sorting values set on it elsewhere
    /// are overwritten.
    /// </summary>
    public SpriteRenderer sp;
    public GameObject myHouse;
    /// <summary>
    /// readyToFeed and readyToCollect gate the two OnMouseOver actions; the right stage alone is
    /// not enough to feed or collect.
    /// </summary>
    public bool readyToFeed, readyToCollect;
    /// <summary>
    /// nameOfFeed is both the PlayerPrefs key for the feed count and, with "feed" removed, the
    /// animation prefix: "chickenfeed" gives clips such as "chickenHungry" and "chickenProgress".
    /// nameOfProduct is the PlayerPrefs key incremented on collect and the sprite name under
    /// Image/AllItem.
    /// </summary>
    public string nameOfFeed, nameOfProduct;
    public Animator anim;
    /// <summary>
    /// randomToMove indexes the slot list of myHouse's CageController and selects the slot the pet
    /// walks to in the dichuyen state.
    /// </summary>
    int randomToMove;
    /// <summary>
    /// timeChangeState counts down in seconds during the choi state; when it reaches zero a new
    /// target slot is drawn.
    /// </summary>
    float timeChangeState;
    /// <summary>
    /// exp is added to GameController.currentExp and shown as flying stars on each successful
    /// collect.
    /// </summary>
    public int exp;
    public GameObject Full;
    public GameObject Hungry;
    /// <summary>
    /// myslot is the slot restored by InitPet and written back as the last field of the save
    /// string.
    /// </summary>
    public Transform myslot;
    public enum PetState
    {
        dichuyen,
        choi
    }
    /// <summary>
    /// state only matters while stage is 2: dichuyen walks to the target slot and choi waits in
    /// place.
    /// </summary>
    public PetState state;
    void Start()
    {
        // Sets timeComplete, later passed to AddMinutes, from the object name; the checks run in
        // order, so the first matching word wins and a name matching none keeps the current value.
        // A "cow" pet gets 60, so feeding it sets a deadline 60 minutes ahead.
        if (gameObject.name.Contains("chicken"))
        {
            timeComplete = 20f;
        }
        else if (gameObject.name.Contains("cow"))
        {
            timeComplete = 60f;
        }
        else if (gameObject.name.Contains("pig"))
        {
            timeComplete = 240f;
        }
        else if (gameObject.name.Contains("rabbit"))
        {
            timeComplete = 300f;
        }
        else if (gameObject.name.Contains("sheep"))
        {
            timeComplete = 360f;
        }
        else if (gameObject.name.Contains("goat"))
        {
            timeComplete = 420f;
        }
        anim = GetComponent<Animator>();
        // A pet still being dragged starts on its Hungry clip, since ShowAnimPet does nothing
        // while isDrag is set.
        if (isDrag)
        {
            anim.Play(nameOfFeed.Replace("feed", string.Empty) + "Hungry");
        }
    }
    void Update()
    {
        // While dragged the sprite is drawn on the Canvas layer at order 52 and tinted red when
        // isCan is false; otherwise it goes back to the Unit layer at order 2.
        if (isDrag)
        {
            sp.sortingLayerName = "Canvas";
            sp.sortingOrder = 52;
            if (isCan)
            {
                sp.color = Color.white;
            }
            else
            {
                sp.color = Color.red;
            }
        }
        else
        {
            sp.color = Color.white;
            sp.sortingLayerName = "Unit";
            sp.sortingOrder = 2;
        }
        // The deadline stored under the object name at feeding time is checked every frame; once
        // GetDurationMinute reports zero or less the pet becomes ready to collect.
        if (stage == 2 && DateTimeUtils.GetInstance().GetDurationMinute(PlayerPrefs.GetString(gameObject.name)) <= 0)
        {
            stage = 3;
        }
        ShowAnimPet();
    }
    void ShowAnimPet()
    {
        // Nothing here runs during a drag, so markers and walking freeze until the pet is dropped.
        if (!isDrag)
        {
            if (stage == 1)
            {
                Full.SetActive(false);
                Hungry.SetActive(true);
            }
            else if (stage == 2)
            {
                Hungry.SetActive(false);
                Full.SetActive(false);
                if (state == PetState.dichuyen)
                {
                    anim.Play(nameOfFeed.Replace("feed", string.Empty) + "Progress");
                    // Turning 180 degrees around Y mirrors the pet when the target slot lies to
                    // the left; an equal x keeps the current facing.
                    if (transform.position.x > myHouse.GetComponent<CageController>().slot[randomToMove].position.x)
                    {
                        transform.localRotation = Quaternion.Euler(0, 180, 0);
                    }
                    else if (transform.position.x < myHouse.GetComponent<CageController>().slot[randomToMove].position.x)
                    {
                        transform.localRotation = Quaternion.Euler(0, 0, 0);
                    }
                    // Moves at 0.2 world units per second; the exact equality check below works
                    // because MoveTowards returns the target itself once the remaining distance
                    // fits in one step.
                    transform.position = Vector3.MoveTowards(transform.position, myHouse.GetComponent<CageController>().slot[randomToMove].position, 0.2f * Time.deltaTime);
                    if (transform.position == myHouse.GetComponent<CageController>().slot[randomToMove].position)
                    {
                        state = PetState.choi;
                    }
                }
                else if (state == PetState.choi)
                {
                    anim.Play(nameOfFeed.Replace("feed", string.Empty) + "choi");
                    timeChangeState -= Time.deltaTime;
                    if (timeChangeState <= 0)
                    {
                        // The upper bound of the int overload is exclusive, so any slot in the list
                        // can be chosen as a target.
                        randomToMove = UnityEngine.Random.Range(0, myHouse.GetComponent<CageController>().slot.Count);
                        timeChangeState = UnityEngine.Random.Range(2f, 3f);
                        state = PetState.dichuyen;
                    }
                }
            }
			else if(stage == 3)
            {
                // The timer is re-rolled every frame while full, so the first choi wait after the
                // next feeding lasts 2 to 3 seconds.
                timeChangeState = UnityEngine.Random.Range(2f, 3f);
                anim.Play(nameOfFeed.Replace("feed", string.Empty) + "Full");
                Full.SetActive(true);
                Hungry.SetActive(false);
            }
        }
    }
    public void InitPet()
    {
        // Both starter chickens get their sale price forced to 70 gold on every init, before the
        // saved values are read back.
        if (this.gameObject.name == "chickenpet1" || this.gameObject.name == "chickenpet2")
        {
            PlayerPrefs.SetInt(this.gameObject.name + "sell", 70);
            PlayerPrefs.SetString(this.gameObject.name + "namesell", "gold");
        }
        para = PlayerPrefs.GetString(this.gameObject.name + "para");
        priceSell = PlayerPrefs.GetInt(this.gameObject.name + "sell");
        nameSell = PlayerPrefs.GetString(this.gameObject.name + "namesell");
        // The save string has eight fields in the order written by OnApplicationQuit:
        // timeComplete, stage, cage name, local x, y and z, Index, then slot name.
        string[] txt = para.Trim().Split('@');
        if (txt.Length > 0)
        {
            timeComplete = float.Parse(txt[0]);
            stage = int.Parse(txt[1]);
            myHouse = GameObject.Find(txt[2]);
            // Parenting to the cage before setting localPosition makes the saved coordinates
            // relative to that cage again.
            transform.parent = myHouse.transform;
            transform.localPosition = new Vector3(float.Parse(txt[3]), float.Parse(txt[4]), float.Parse(txt[5]));
            Index = int.Parse(txt[6]);
        }
        if (myHouse != null)
        {
            // Registers the pet with its cage, then finds its saved slot by name, keeps it as
            // myslot and removes it from the cage's slot list; ShowAnimPet draws walk targets from
            // that same list, so the pet's own slot is no longer one of them.
            myHouse.GetComponent<CageController>().myPet.Add(this.gameObject);
            string name = txt[7];
            print(name);
            for (int i = 0; i < myHouse.GetComponent<CageController>().slot.Count; i++)
            {
                if (myHouse.GetComponent<CageController>().slot[i].name == name)
                {
                    myslot = myHouse.GetComponent<CageController>().slot[i];
                    myHouse.GetComponent<CageController>().slot.RemoveAt(i);
                }
            }
        }
    }

    public void OnApplicationQuit()
    {
        // Position is saved as localPosition so InitPet can re-apply it under the same cage
        // parent; fields are joined with '@' to match the split in InitPet.
        string tmp = timeComplete + "@"
                     + stage + "@"
                     + myHouse.name + "@"
                     + transform.localPosition.x + "@"
                     + transform.localPosition.y + "@"
                     + transform.localPosition.z + "@"
                     + Index + "@"
                     + myslot.name;
        PlayerPrefs.SetString(this.gameObject.name + "para", tmp);
        PlayerPrefs.SetInt(this.gameObject.name + "sell", priceSell);
        PlayerPrefs.SetString(this.gameObject.name + "namesell", nameSell);
    }
    public void OnApplicationPause(bool pause)
    {
        // Saving on pause as well matters on mobile, where an app can be closed from the
        // background without OnApplicationQuit running.
        if (pause)
        {
            OnApplicationQuit();
        }
    }
    public void OnMouseDown()
    {
        // Pressing during normal play closes any open context panel and table before OnMouseUp
        // opens new ones.
        if (GameController.gs == GameController.GameStage.playing)
        {
            GameController.gc.DontShowCQ();
            GameController.gc.DontShowTable();
        }
    }
    public void OnMouseUp()
    {
        if (GameController.gs == GameController.GameStage.playing)
        {
            // A growing pet shows the time bar; any other stage shows the cage panel, whose child
            // 1 is renamed and given this pet's feed sprite, and whose pet name is the feed name
            // without "feed".
            if (stage == 2)
            {
                GameController.gc.ShowCQ(GameController.gc.timeBar, gameObject, 0, 1);
                if (PlayerPrefs.GetInt("finishprogressPet") == 0)
                {
                    GameController.gc.NextTut("finishProgress", 0.1f, 0f, 0, true, 22);
                }
            }
            else
            {
                GameController.gc.ShowCQ(GameController.gc.cqCage, myHouse, 1, 1);
                GameController.gc.cqCage.transform.GetChild(1).name = nameOfFeed;
                GameController.gc.cqCage.transform.GetChild(1).GetComponent<Image>().sprite = Resources.Load<Sprite>("Image/AllItem/" + nameOfFeed);
                GameController.gc.cqCage.GetComponent<CQController>().nameOfPet = nameOfFeed.Replace("feed", string.Empty);
            }
            // The sale button appears on every playing-state tap, with this pet's sprite, price
            // and currency.
            GameController.gc.ShowCQ(GameController.gc.btnSale, gameObject, -1, 0);
            GameController.gc.btnSale.GetComponent<SaleController>().Check(sp, priceSell, nameSell);
        }
        else if (PlayerPrefs.GetInt("tut1") == 1 && PlayerPrefs.GetInt("tut2") == 0)
        {
            // Outside normal play, a tap opens the chicken feed panel only while tut1 is done and
            // tut2 is not; GameController.step then picks the next tutorial step.
            GameController.gc.ShowCQ(GameController.gc.cqCage, myHouse, 1, 1);
            GameController.gc.cqCage.transform.GetChild(1).name = "chickenfeed";
            GameController.gc.cqCage.transform.GetChild(1).GetComponent<Image>().sprite = Resources.Load<Sprite>("Image/AllItem/chickenfeed");
            GameController.gc.cqCage.GetComponent<CQController>().nameOfPet = "chicken";
            if (GameController.step == 1)
            {
                GameController.gc.NextTut("chickenfeed", 0.1f, 0f, 1, true, 22);
            }
            else if (GameController.step == 0)
            {
                GameController.gc.NextTut("thuhoachPet", 0.1f, 0, 0, true, 22);
            }
        }
        // Tap sounds play only outside move mode and are picked by the first matching animal word
        // in the name.
        if (GameController.moveObj == false)
        {
            if (gameObject.name.Contains("rabbit"))
            {
                SoundController.PlaySound(soundGame.taprabbit);
            }
            else if (gameObject.name.Contains("cow"))
            {
                SoundController.PlaySound(soundGame.tapcow);
            }
            else if (gameObject.name.Contains("pig"))
            {
                SoundController.PlaySound(soundGame.tappig);
            }
            else if (gameObject.name.Contains("chicken"))
            {
                SoundController.PlaySound(soundGame.tapchicken);
            }
            else if (gameObject.name.Contains("goat"))
            {
                SoundController.PlaySound(soundGame.tapgoat);
            }
            else if (gameObject.name.Contains("sheep"))
            {
                SoundController.PlaySound(soundGame.tapsheep);
            }
        }
    }
    /// <summary>
    /// Unity calls this every frame while the pointer is over the collider; feeding and collecting
    /// each change stage, so a single hover performs each action once.
    /// </summary>
    public void OnMouseOver()
    {
        if (stage == 1 && readyToFeed)
        {
            if (PlayerPrefs.GetInt(nameOfFeed) >= 1)
            {
                // Feeding spends one unit of feed from PlayerPrefs, frees one barn place and
                // stores a deadline of now plus timeComplete minutes under the object name for
                // Update to check.
                stage = 2;
                anim.Play(nameOfFeed.Replace("feed", string.Empty) + "Progress");
                state = PetState.dichuyen;
                PlayerPrefs.SetInt(nameOfFeed, PlayerPrefs.GetInt(nameOfFeed) - 1);
                GameController.currentBarn--;
                DateTimeUtils.GetInstance().PutDateTime(DateTime.Now.AddMinutes(timeComplete), gameObject.name);
            }
            else
            {
                // The not-enough panel is set up only while hidden, because this branch runs again
                // on every frame of the hover.
                if (!GameController.gc.notenoughfieldandpetGUI.activeSelf)
                {
                    GameController.gc.notenoughfieldandpetGUI.GetComponent<NotEnoughFieldAndPet>().MyObject = gameObject;
                    GameController.gc.notenoughfieldandpetGUI.SetActive(true);
                    GameController.gc.notenoughfieldandpetGUI.GetComponent<NotEnoughFieldAndPet>().displayImg.sprite = Resources.Load<Sprite>("Image/AllItem/" + nameOfFeed);
                    GameController.dragItem = false;
                }                
            }
            // Feeding in that tutorial window at step 1 marks tut2 done, which also closes the
            // window OnMouseUp checks.
            if (PlayerPrefs.GetInt("tut1") == 1 && PlayerPrefs.GetInt("tut2") == 0)
            {
                if (GameController.step == 1)
                {
                    PlayerPrefs.SetInt("tut2",1);
                    GameController.gc.NextTut("ShowMenu", 1f, 0f, 0, true, 60);
                }
            }
        }
        else if (stage == 3 && readyToCollect)
        {
            // Collecting needs a free barn place: with totalBarn 50, a currentBarn of 49 passes
            // and becomes 50, after which "Barn Full" is shown instead.
            if (GameController.currentBarn  <= PlayerPrefs.GetInt("totalBarn") - 1)
            {
                stage = 1;
                PlayerPrefs.SetInt(nameOfProduct, PlayerPrefs.GetInt(nameOfProduct) + 1);
                GameController.currentBarn++;
                
                Sprite tmp = Resources.Load<Sprite>("Image/AllItem/" + nameOfProduct);
                // Two flying items are spawned: one product sprite, and the star sprite carrying
                // the exp amount.
                GameController.gc.InitItemFly(gameObject, tmp,1,1);
                GameController.gc.InitItemFly(gameObject, GameController.gc.starSprite, exp,2);
                
                GameController.currentExp += exp;
                anim.Play(nameOfFeed.Replace("feed", string.Empty) + "Hungry");
            }
            else
            {
                GameController.gc.DisplayWarningText("Barn Full", gameObject, 0f, 0f);
            }
            if (PlayerPrefs.GetInt("tut1") == 1 && PlayerPrefs.GetInt("tut2") == 0)
            {
                if (GameController.step == 0)
                {
                    GameController.gc.NextTut(null, 0f, 0f, 1, false, 22);
                }
            }
        }
    }
}
