/*
 * Runs the farm scene: it seeds a starting save in PlayerPrefs when none exists, rebuilds every
 * field, cage, pet, factory, tree, decoration, product and water machine from '#'-separated name
 * lists, and picks which tutorial stage to show. Each frame, Update refreshes the level, exp, gold
 * and diamond HUD. It also raises the level when exp reaches the threshold from SetTotalExp and
 * pays that level's XML reward. It then runs the daily reset check and sends mouse clicks through
 * a 2D raycast to factories, the cave or the bay, or closes open panels. Static fields such as gc,
 * gs, moveObj, dragItem and the current counters are shared with other scripts. On pause or quit
 * the object lists are written back as the name lists that the next Start reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The single scene instance is published through the static gc field in Awake, so other scripts
/// reach its panels and helpers without holding a reference.
/// </summary>
public class GameController : MonoBehaviour
{
    public  GameObject levelUp;
    public AudioSource soundController;
    public GameObject Bay;
    public GameObject soundOff, musicOff;
    public Image btnMove, btnShop;
    public Sprite move, notmove;
    /// <summary>
    /// Move mode flag toggled by MoveBtn; while it is true the shop button is hidden and SettingBtn
    /// ignores presses.
    /// </summary>
    public static bool moveObj = false;
    public GameObject Setting;
    /// <summary>
    /// Tutorial step number; NextTut sets it, and the default save resets it to 0.
    /// </summary>
    public static int step;
    /// <summary>
    /// Either playing or tutorial. Start switches to tutorial when a tutorial flag is still 0.
    /// Clicking empty space, MoveBtn and SettingBtn only take effect while playing.
    /// </summary>
    public static GameStage gs = GameStage.playing;
    public Canvas hand;
    public GameObject itemDropCollect;
    public Text levelText, expText, goldText, diamondText;
    public Image expBar;
    public Sprite diamondSprite, goldSprite, starSprite, destroyBigTreeSprite,
        destroySmallTreeSprite,destroyBigRockSprite,
        destroySmallRockSprite,destroyHole,collectTree,collectField,collectCave;
    /// <summary>
    /// Loaded from PlayerPrefs in Start, changed in memory (Reward adds to the store and barn
    /// counts), and written back only in OnApplicationQuit. totalExp is not saved; it is recomputed
    /// from the level by SetTotalExp.
    /// </summary>
    public static int currentStore = 0, currentBarn = 0, currentExp = 0, totalExp = 0;
    /// <summary>
    /// Restricts the Update raycast to these layers, so colliders on other layers count as empty
    /// space and close the panels.
    /// </summary>
    public LayerMask layerMask;
    /// <summary>
    /// Filled by the Init methods at startup; OnApplicationQuit saves the GameObject names in these
    /// lists, so renaming an object changes what is rebuilt next launch.
    /// </summary>
    public List<GameObject> fieldsList, cagesList, petsList, factorysList, treesList, decoresList, productList,
        woodList, watermachineList;
    public static GameController gc;
    /// <summary>
    /// MoveBtn only toggles move mode while this is null.
    /// </summary>
    public static GameObject TargetMove = null;
    /// <summary>
    /// dragItem blocks both click handling in Update and MoveBtn; inTable is cleared by
    /// DontShowTable.
    /// </summary>
    public static bool inTable = false, dragItem = false;
    /// <summary>
    /// Context popups and panels; DontShowCQ hides most of them in one call.
    /// </summary>
    public GameObject cqField, cqCollect,cqCage, timeBar, cqDestroy, querryFactory, displayComponent, displayBuyComponent
        , storeGUI, barnGUI, upgradeStoreGUI, boardGUI, shopToolGUI, notenoughfieldandpetGUI, gift5dayGUI, boxGUI,
        spendiamondGUI, spinningGUI, boatGUI, fishingGUI,mailboxGUI,
        btnSale,btnXoay;
    public List<GameObject> cqFactory;

    public AudioSource bgMusic;

    /// <summary>
    /// Toggles move mode only while playing, with no TargetMove and no drag in progress. The button
    /// shows the move sprite while the mode is on and the notmove sprite while it is off. Popups
    /// and the menu are closed afterwards so no panel stays bound to an object while it is being
    /// moved. The click sound plays even when the toggle is refused.
    /// </summary>
    public void MoveBtn()
    {
        SoundController.PlaySound( soundGame.btnclick);
        if (gs == GameStage.playing&&TargetMove== null && dragItem == false)
        {
            if(moveObj==true)
            {
                moveObj = false;
                btnShop.gameObject.SetActive(true);
                btnMove.sprite = notmove;
            }
            else
            {
                moveObj = true;
                btnShop.gameObject.SetActive(false);
                btnMove.sprite = move;
            }
            DontShowCQ();
            DontShowTable();
        }
    }
    /// <summary>
    /// Binds the popup to its target through DisplayCanvas.MyObject, then places it relative to the
    /// target: x is subtracted and y is added, and the popup keeps its own z. Example: a target at
    /// (2, 1) with x = 0.5 and y = 1 puts the popup at (1.5, 2).
    /// </summary>
    public void ShowCQ(GameObject cq, GameObject target, float x, float y)
    {
        cq.GetComponent<DisplayCanvas>().MyObject = target;
        cq.SetActive(true);
        cq.transform.position = new Vector3(target.transform.position.x - x, target.transform.position.y + y, cq.transform.position.z);
    }
    /// <summary>
    /// Plays the close animation only when the menu is open, so an already closed menu is not
    /// animated again.
    /// </summary>
    public void DontShowTable()
    {
        inTable = false;
        if (MenuController.mc.menuShow == true)
        {
            MenuController.mc.menuShow = false;
            MenuController.mc.anim.Play("MenuAnimClose");
        }
    }
    /// <summary>
    /// Opens or closes the settings panel only while playing and outside move mode; the click sound
    /// plays in every case.
    /// </summary>
    public void SettingBtn()
    {
        SoundController.PlaySound(soundGame.btnclick);
        if (gs == GameStage.playing&&moveObj==false)
        {
            if(Setting.activeSelf)
            {
                Setting.SetActive(false);
            } else
            {
                Setting.SetActive(true);
            }
        }
    }
    /// <summary>
    /// PlayerPrefs "sound" equal to 0 means muted; pressing turns it to 1 and unmutes, and any
    /// other value is turned to 0 and mutes. Start reads the same key to restore the state, and
    /// soundOff is the indicator shown while muted.
    /// </summary>
    public void SoundBtn()
    {
        SoundController.PlaySound(soundGame.btnclick);
        if(PlayerPrefs.GetInt("sound")==0)
        {
            PlayerPrefs.SetInt("sound", 1);
            soundController.mute = false;
            soundOff.SetActive(false);
        } else
        {
            PlayerPrefs.SetInt("sound", 0);
            soundController.mute = true;
            soundOff.SetActive(true);
        }
    }
    /// <summary>
    /// Same toggle as SoundBtn, for the background music source and the "music" key.
    /// </summary>
    public void MusicBtn()
    {
        SoundController.PlaySound(soundGame.btnclick);
        if (PlayerPrefs.GetInt("music") == 0)
        {
            PlayerPrefs.SetInt("music", 1);
            bgMusic.mute = false;
            musicOff.SetActive(false);
        }
        else
        {
            PlayerPrefs.SetInt("music", 0);
            bgMusic.mute = true;
            musicOff.SetActive(true);
        }
    }
    /// <summary>
    /// Hides every context popup, ends the factory and bay "ready" selections, and closes the
    /// settings panel.
    /// </summary>
    public void DontShowCQ()
    {
        foreach(GameObject g in cqFactory)
        {
            g.SetActive(false);
        }
        cqField.SetActive(false);
        cqCollect.SetActive(false);
        cqCage.SetActive(false);
        cqDestroy.SetActive(false);
        timeBar.SetActive(false);
        querryFactory.SetActive(false);
        boatGUI.SetActive(false);
        fishingGUI.SetActive(false);
        btnSale.SetActive(false);
        btnXoay.SetActive(false);
        // Only fields tinted green are reset to white, so any other tint a field has stays in
        // place.
        foreach (GameObject k in fieldsList)
        {
            if(k.GetComponent<Field>().sp.color == Color.green)
            {
                k.GetComponent<Field>().sp.color = Color.white;
            }
        }
        // Clearing readyToProduct matters because Update only queues production on release over a
        // factory whose flag is still set.
        foreach (GameObject t in factorysList)
        {
            if(t.GetComponent<FactoryController>().readyToProduct)
            {
                t.GetComponent<FactoryController>().readyToProduct = false;
            }
        }
        BayController.bc.ready = false;
        // During the tutorial the pointer hand is left visible, so closing popups does not hide
        // the guide.
        if (gs == GameStage.playing)
        {
            hand.gameObject.SetActive(false);
        }
        Setting.SetActive(false);
    }
    /// <summary>
    /// Takes a pooled warning, sets its text and position right away, and defers activation by 0.1
    /// s through delayText. Both offsets are added to the target position, unlike ShowCQ, which
    /// subtracts x.
    /// </summary>
    public void DisplayWarningText(string text, GameObject t, float x, float y)
    {
        GameObject warning = ObjectPoolerManager.Instance.warningTextPooler.GetPooledObject();
        StartCoroutine(delayText(warning));
        warning.transform.GetChild(0).GetComponent<Text>().text = text;
        warning.transform.position = new Vector3(t.transform.position.x + x, t.transform.position.y + y, warning.transform.position.z);
    }
    IEnumerator delayText(GameObject warningText)
    {
        yield return new WaitForSeconds(0.1f);
        warningText.SetActive(true);
    }
    /// <summary>
    /// gc is set first so scripts that run after this Awake can reach the controller.
    /// </summary>
    void Awake()
    {
        gc = this;
        // GetInt returns 0 for a missing key, so a new install and any save that has not finished
        // tutorial 1 are both wiped. The wipe also removes "nameAllField", which makes the
        // default-save block below run.
        if (PlayerPrefs.GetInt("tut1") == 0)
        {
            PlayerPrefs.DeleteAll();
        }
        // Between tutorial 1 and 2, the feed, egg and barn counts are reset and both chickens are
        // pointed at chickenCage1. This puts the second tutorial in a fixed starting state.
        if (PlayerPrefs.GetInt("tut2") == 0 && PlayerPrefs.GetInt("tut1") == 1)
        {
            PlayerPrefs.SetInt("chickenfeed", 2);
            PlayerPrefs.SetInt("egg", 0);
            PlayerPrefs.SetInt("currentBarn", 9);
            PlayerPrefs.SetString("chickenpet1para", "20@3@chickenCage1@1.11@-0.03@-0.001111@1@sl4");
            PlayerPrefs.SetString("chickenpet2para", "20@3@chickenCage1@0.16@-0.27@-0.001222@2@sl8");
        }
        // Default save, written on first launch or after the wipe. Each name in a '#' list gets a
        // matching "<name>para" entry here.
        if (PlayerPrefs.HasKey("nameAllField") == false)
        {
            // The trailing '#' matters: the Split yields an empty last element, and every Init
            // loop stops at Length - 1 to skip it. Example: this string splits into 7 parts, so 6
            // fields are built.
            PlayerPrefs.SetString("nameAllField", "field1#field2#field3#field4#field5#field6#");
            PlayerPrefs.SetString("field1para", "0@3@wheat@4@-1@-0.02@1");
            PlayerPrefs.SetString("field2para", "0@3@wheat@3@-1.5@-0.03@2");
            PlayerPrefs.SetString("field3para", "0@3@wheat@5@-1.5@-0.03@3");
            PlayerPrefs.SetString("field4para", "0@3@wheat@4@-2@-0.04@4");
            PlayerPrefs.SetString("field5para", "0@3@wheat@2@-2@-0.04@5");
            PlayerPrefs.SetString("field6para", "0@3@wheat@3@-2.5@-0.05@6");
            PlayerPrefs.SetString("nameAllCage", "chickenCage1#");
            PlayerPrefs.SetString("chickenCage1para", "0@0@2@-6@2@0.04@1");
            PlayerPrefs.SetString("nameAllPet", "chickenpet1#chickenpet2#");
            PlayerPrefs.SetString("chickenpet1para", "20@3@chickenCage1@1.11@-0.03@-0.001111@1@sl4");
            PlayerPrefs.SetString("chickenpet2para", "20@3@chickenCage1@0.16@-0.27@-0.001222@2@sl8");
            PlayerPrefs.SetInt("weed", 3);
            PlayerPrefs.SetInt("rice", 3);
            PlayerPrefs.SetInt("wheat", 3);
            PlayerPrefs.SetInt("corn", 3);
            PlayerPrefs.SetInt("chickenfeed", 2);
            PlayerPrefs.SetInt("numberupgradestore", 1);
            PlayerPrefs.SetInt("numberupgradebarn", 1);
            // Written only when absent, so an existing value survives the reseeding.
            if (PlayerPrefs.HasKey("currentStore") == false)
            {
                PlayerPrefs.SetInt("currentStore", 12);
            }
            if (PlayerPrefs.HasKey("currentBarn")== false)
            {
                PlayerPrefs.SetInt("currentBarn", 9);
            }
            PlayerPrefs.SetInt("level", 1);
            PlayerPrefs.SetInt("currentExp", 0);
            PlayerPrefs.SetInt("giftbox", 0);
            PlayerPrefs.SetInt("numberspin", 0);
            // The quest board is filled as part of creating the new save.
            boardGUI.GetComponent<QuestBoardController>().PutAllQuest();
            PlayerPrefs.SetInt("currentDay", 0);
            PlayerPrefs.SetInt("gold", 5000);
            PlayerPrefs.SetInt("diamond", 150);
            step = 0;
            PlayerPrefs.SetInt("tut1", 0);
            PlayerPrefs.SetInt("tut2", 0);
            PlayerPrefs.SetInt("tut3", 0);
            PlayerPrefs.SetInt("tut4", 0);
            PlayerPrefs.SetInt("saw", 2);
            PlayerPrefs.SetInt("boom", 3);
            PlayerPrefs.SetInt("shovel", 2);
            if (PlayerPrefs.HasKey("totalStore")==false)
            {
                PlayerPrefs.SetInt("totalStore", 75);
            }
            if (PlayerPrefs.HasKey("totalBarn") == false)
            {
                PlayerPrefs.SetInt("totalBarn", 50);
            }
            PlayerPrefs.SetInt("sound", 1);
            PlayerPrefs.SetInt("music", 1);
            PlayerPrefs.SetInt("numberviewads", 0);
            // Schedules the first daily reset 1440 minutes (24 hours) ahead under the key "reset",
            // which ResetAfterDay checks.
            DateTimeUtils.GetInstance().PutDateTime(DateTime.Now.AddMinutes(1440), "reset");
        }

    }

    // Start is called before the first frame update
    void Start()
    {
        // SetTotalExp runs first so the exp bar in Update has a threshold. The synchronous builds
        // finish before the pet and product coroutines resume after their zero-second wait, so
        // cages already exist when pets are created.
        SetTotalExp();
        InitField();
        InitFactory();
        InitCage();
        InitTree();
        InitDecore();
        InitWaterMachine();
        StartCoroutine(InitPet());
        StartCoroutine(InitCake());
        // Counters are read after the builds; the Init calls above do not touch them.
        currentStore = PlayerPrefs.GetInt("currentStore");
        currentBarn = PlayerPrefs.GetInt("currentBarn");
        currentExp = PlayerPrefs.GetInt("currentExp");
        // Restores the mute state and indicators saved by SoundBtn and MusicBtn.
        if (PlayerPrefs.GetInt("music") == 0)
        {
            bgMusic.mute = true;
            musicOff.SetActive(true);
        } else
        {
            bgMusic.mute = false;
            musicOff.SetActive(false);
        }
        if(PlayerPrefs.GetInt("sound") == 0)
        {
            soundController.mute = true;
            soundOff.SetActive(true);
        } else
        {
            soundController.mute = false;
            soundOff.SetActive(false);
        }
        // Each stage runs only when the earlier flags are 1 and its own flag is 0, so with flags
        // of 0 or 1 at most one of these four blocks runs per launch.
        if (PlayerPrefs.GetInt("tut1") == 0)
        {
            gs = GameStage.tutorial;
            // Puts the hand 0.3 units right of field4, sets step 0, shows the hand, and sets its
            // canvas sorting order to 22.
            NextTut("field4", 0.3f, 0.0f, 0, true, 22);
        }
        if (PlayerPrefs.GetInt("tut2") == 0 && PlayerPrefs.GetInt("tut1")==1)
        {
            gs = GameStage.tutorial;
            NextTut("chickenCage1", 0.3f, 0.0f, 0, true, 22);
        }
        if (PlayerPrefs.GetInt("tut3") == 0 && PlayerPrefs.GetInt("tut1") == 1 && PlayerPrefs.GetInt("tut2") == 1)
        {
            gs = GameStage.tutorial;
            NextTut("ShowMenu", 1, 0, 0, true, 60);
        }
        if(PlayerPrefs.GetInt("tut4")== 0 && PlayerPrefs.GetInt("tut3")==1 && PlayerPrefs.GetInt("tut1") == 1 && PlayerPrefs.GetInt("tut2") == 1)
        {
            gs = GameStage.tutorial;
            NextTut("feedmillFactory1", 1, 0, 0, true, 22);
            // Centers the camera on the feed mill at its x and y and keeps the camera's z, so the
            // pointer for this stage is on screen.
            GameObject f = GameObject.Find("feedmillFactory1");
            Camera.main.transform.position = new Vector3(f.transform.position.x, f.transform.position.y, Camera.main.transform.position.z);
        }
        // The daily gift opens only after all four tutorials, once the time stored under "daygift"
        // has run out, and while fewer than 5 days have been claimed. Example: currentDay 4
        // becomes 5 and the gift opens; at 5 it never opens again.
        if(PlayerPrefs.GetInt("tut1")==1 && PlayerPrefs.GetInt("tut2") == 1 && PlayerPrefs.GetInt("tut3") == 1 
            && PlayerPrefs.GetInt("tut4") == 1 && DateTimeUtils.GetInstance().GetDurationMinute(PlayerPrefs.GetString("daygift")) <= 0
            && PlayerPrefs.GetInt("currentDay") < 5)
        {
            PlayerPrefs.SetInt("currentDay", PlayerPrefs.GetInt("currentDay") + 1);
            gift5dayGUI.SetActive(true);
        }
        // A full-screen ad is shown now, and delayShowAd brings the banner back 3 seconds later.
        AdsController.Instance.ShowFull();
        StartCoroutine(delayShowAd());
    }
    /// <summary>
    /// Called every frame from Update. After all tutorials, once the "reset" time has passed, it
    /// clears the daily counters and flags, sets "spenddiamond" 900 minutes ahead and "mailbox" to
    /// now, and pushes "reset" another 1440 minutes ahead. This runs the body once per 24-hour
    /// window rather than every frame.
    /// </summary>
    public void ResetAfterDay()
    {
        if (PlayerPrefs.GetInt("tut1") == 1 && PlayerPrefs.GetInt("tut2") == 1 && PlayerPrefs.GetInt("tut3") == 1 && PlayerPrefs.GetInt("tut4") == 1 
            && DateTimeUtils.GetInstance().GetDurationMinute(PlayerPrefs.GetString("reset")) <= 0)
        {
            PlayerPrefs.SetInt("giftbox", 0);
            PlayerPrefs.SetInt("numberspin", 0);
            DateTimeUtils.GetInstance().PutDateTime(DateTime.Now.AddMinutes(900),"spenddiamond");
            PlayerPrefs.SetInt("bouder1", 0);
            PlayerPrefs.SetInt("bouder2", 0);
            PlayerPrefs.SetInt("bouder3", 0);
            PlayerPrefs.SetInt("bouder4", 0);
            PlayerPrefs.SetInt("bouder5", 0);
            PlayerPrefs.SetInt("bouder6", 0);
            PlayerPrefs.SetInt("bouder7", 0);
            PlayerPrefs.SetInt("diamondspend", 0);
            PlayerPrefs.SetInt("numberviewads", 0);
            DateTimeUtils.GetInstance().PutDateTime(DateTime.Now.AddMinutes(0), "mailbox");
            DateTimeUtils.GetInstance().PutDateTime(DateTime.Now.AddMinutes(1440), "reset");
            print("Reset All");
        }
    }
    /// <summary>
    /// Sets step and moves the hand to the named object plus the offset. When no object has that
    /// name, the hand keeps its old position but still takes the visibility and sorting order
    /// given.
    /// </summary>
    public void NextTut(string nameFind, float x, float y, int stepnum, bool displayHand, int canvas)
    {
        step = stepnum;
        GameObject f = GameObject.Find(nameFind);
        if (f != null)
        {
            hand.transform.position = new Vector3(f.transform.position.x + x, f.transform.position.y + y, hand.transform.position.z);
        }
        if (!displayHand)
        {
            hand.gameObject.SetActive(false);
        }
        else
        {
            hand.gameObject.SetActive(true);
        }
        hand.GetComponent<Canvas>().sortingOrder = canvas;
    }

    /// <summary>
    /// For each saved name, every cage prefab whose name is a substring of it is instantiated and
    /// renamed to the saved name, so the next save writes the same name. Example: "chickenCage1"
    /// contains the prefab name "chickenCage" and yields one cage called chickenCage1. If two
    /// prefab names both match, both are built. An empty list splits into one empty part, and the
    /// loop does not run.
    /// </summary>
    private void InitCage()
    {
        string[] allNameCage = PlayerPrefs.GetString("nameAllCage").Split('#');
        GameObject[] cagePrefabs = Resources.LoadAll<GameObject>("Prefab/Cage");
        if (allNameCage.Length > 0)
        {
            for (int i = 0; i < allNameCage.Length - 1; i++)
            {
                foreach (GameObject g in cagePrefabs)
                {
                    if (allNameCage[i].Contains(g.name))
                    {
                        GameObject cage = Instantiate(g);
                        cage.name = allNameCage[i];
                        cage.GetComponent<CageController>().InitCage();
                        cagesList.Add(cage);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Same substring matching as InitCage, against Prefab/Tree, with no per-object init call.
    /// </summary>
    private void InitTree()
    {
        string[] allNameTree = PlayerPrefs.GetString("nameAllTree").Split('#');
        GameObject[] treePrefabs = Resources.LoadAll<GameObject>("Prefab/Tree");
        if (allNameTree.Length > 0)
        {
            for (int i = 0; i < allNameTree.Length - 1; i++)
            {
                foreach (GameObject g in treePrefabs)
                {
                    if (allNameTree[i].Contains(g.name))
                    {
                        GameObject tree = Instantiate(g);
                        tree.name = allNameTree[i];
                        treesList.Add(tree);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Same substring matching as InitCage, against Prefab/Decore, with no per-object init call.
    /// </summary>
    private void InitDecore()
    {
        string[] allNameDecore = PlayerPrefs.GetString("nameAllDecore").Split('#');
        GameObject[] decorePrefabs = Resources.LoadAll<GameObject>("Prefab/Decore");
        if (allNameDecore.Length > 0)
        {
            for (int i = 0; i < allNameDecore.Length - 1; i++)
            {
                foreach (GameObject g in decorePrefabs)
                {
                    if (allNameDecore[i].Contains(g.name))
                    {
                        GameObject decore = Instantiate(g);
                        decore.name = allNameDecore[i];
                        decoresList.Add(decore);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Same matching as InitCage against Prefab/Pet, run as a coroutine so it resumes after Start's
    /// synchronous builds.
    /// </summary>
    IEnumerator InitPet()
    {
        yield return new WaitForSeconds(0.0f);
        string[] allNamePet = PlayerPrefs.GetString("nameAllPet").Split('#');
        GameObject[] petPrefabs = Resources.LoadAll<GameObject>("Prefab/Pet");
        if (allNamePet.Length > 0)
        {
            for (int i = 0; i < allNamePet.Length - 1; i++)
            {
                foreach(GameObject g in petPrefabs)
                {
                    if (allNamePet[i].Contains(g.name))
                    {
                        GameObject pet = Instantiate(g);
                        pet.name = allNamePet[i];
                        pet.GetComponent<PetController>().InitPet();
                        petsList.Add(pet);
                    }
                }
                
            }
        }
    }
    /// <summary>
    /// Every saved product uses the same generic itemDrop prefab; its identity is carried only by
    /// the GameObject name, which ItemDrop.InitCake receives through the object.
    /// </summary>
    IEnumerator InitCake()
    {
        yield return new WaitForSeconds(0.0f);
        string[] productitem = PlayerPrefs.GetString("nameAllProduct").Split('#');
        if (productitem.Length > 0)
        {
            for (int i = 0; i < productitem.Length - 1; i++)
            {
                    GameObject gItem = Resources.Load<GameObject>("Prefab/itemDrop");
                    GameObject itemdrop = Instantiate(gItem);
                    itemdrop.name = productitem[i];
                    itemdrop.GetComponent<ItemDrop>().InitCake();
                    productList.Add(itemdrop);
            }
        }
    }

    /// <summary>
    /// Exp needed to finish the current level. Example: level 3 gives 50. A level outside 1 to 45
    /// matches no case and leaves totalExp at its previous value, which is 0 before the first call.
    /// </summary>
    public void SetTotalExp()
    {
        switch (PlayerPrefs.GetInt("level"))
        {
            case 1: totalExp = 10;
                break;
            case 2:totalExp = 25;
                break;
            case 3:totalExp = 50;
                break;
            case 4: totalExp = 70;
                break;
            case 5:totalExp = 100;
                break;
            case 6:totalExp = 160;
                break;
            case 7:totalExp = 210;
                break;
            case 8:totalExp = 270;
                break;
            case 9:totalExp = 340;
                break;
            case 10:totalExp = 450;
                break;
            case 11:totalExp = 600;
                break;
            case 12:totalExp = 850;
                break;
            case 13:totalExp = 1150;
                break;
            case 14:totalExp = 1380;
                break;
            case 15:totalExp = 1850;
                break;
            case 16:totalExp = 2430;
                break;
            case 17:totalExp = 3100;
                break;
            case 18:totalExp = 4250;
                break;
            case 19:totalExp = 5300;
                break;
            case 20:totalExp = 6520;
                break;
            case 21:totalExp = 7000;
                break;
            case 22:totalExp = 8130;
                break;
            case 23:totalExp = 9170;
                break;
            case 24:totalExp = 10320;
                break;
            case 25:totalExp = 11450;
                break;
            case 26:totalExp = 12000;
                break;
            case 27:totalExp = 12920;
                break;
            case 28:totalExp = 13600;
                break;
            case 29:totalExp = 14250;
                break;
            case 30:totalExp = 15100;
                break;
            case 31:totalExp = 16350;
                break;
            case 32:totalExp = 17150;
                break;
            case 33:totalExp = 18300;
                break;
            case 34:totalExp = 19450;
                break;
            case 35:totalExp = 20600;
                break;
            case 36:totalExp = 21750;
                break;
            case 37:totalExp = 22930;
                break;
            case 38:totalExp = 24000;
                break;
            case 39:totalExp = 25350;
                break;
            case 40:totalExp = 26450;
                break;
            case 41:totalExp = 27630;
                break;
            case 42:totalExp = 28050;
                break;
            case 43:totalExp = 29500;
                break;
            case 44:totalExp = 31000;
                break;
            case 45:totalExp = 35000;
                break;
        }
    }
    /// <summary>
    /// Same substring matching as InitCage, against Prefab/Factory, with each instance initialized
    /// through FactoryController.InitFactory.
    /// </summary>
    void InitFactory()
    {
        string[] allNameFactory = PlayerPrefs.GetString("nameAllFactory").Split('#');
        GameObject[] factoryPrefabs = Resources.LoadAll<GameObject>("Prefab/Factory");
        if (allNameFactory.Length > 0)
        {
            for (int i = 0; i < allNameFactory.Length - 1; i++)
            {
                foreach(GameObject g in factoryPrefabs)
                {
                    if (allNameFactory[i].Contains(g.name))
                    {
                        GameObject factory = Instantiate(g);
                        factory.name = allNameFactory[i];
                        factory.GetComponent<FactoryController>().InitFactory();
                        factorysList.Add(factory);
                    }
                }
                
            }
        }
        
    }
    /// <summary>
    /// All fields come from the one Field prefab; each instance differs only by its saved name, set
    /// before Field.InitField runs.
    /// </summary>
    void InitField()
    {
        string[] allNameField = PlayerPrefs.GetString("nameAllField").Split('#');
        if (allNameField.Length > 0)
        {
            for (int i = 0; i < allNameField.Length - 1; i++)
            {
                GameObject fieldPrefab = Resources.Load<GameObject>("Prefab/Field/field");
                GameObject field = Instantiate(fieldPrefab);
                field.name = allNameField[i];
                field.GetComponent<Field>().InitField();
                fieldsList.Add(field);
            }
        }
    } 
    /// <summary>
    /// All water machines come from one prefab and are only renamed, with no init call.
    /// </summary>
    void InitWaterMachine()
    {
        string[] allNameWaterMachine = PlayerPrefs.GetString("nameAllWaterMachine").Split('#');
        if (allNameWaterMachine.Length > 0)
        {
            for (int i = 0; i < allNameWaterMachine.Length - 1; i++)
            {
                GameObject waterMachinePrefab = Resources.Load<GameObject>("Prefab/Field/WaterMachine");
                GameObject waterMachine = Instantiate(waterMachinePrefab);
                waterMachine.name = allNameWaterMachine[i];
                watermachineList.Add(waterMachine);
            }
        }
    }
    XmlDocument xmlDoc;
    /// <summary>
    /// Loads Resources/Reward as XML and applies every REWARD/Reward element whose lv attribute
    /// equals the current level. Update raises the level before calling this, so the new level's
    /// reward is paid.
    /// </summary>
    public void Reward()
    {
        xmlDoc = new XmlDocument();
        TextAsset reward = Resources.Load<TextAsset>("Reward");
        xmlDoc.LoadXml(reward.text);
        foreach (XmlElement rewa in xmlDoc.SelectNodes("REWARD/Reward"))
        {
            if(int.Parse(rewa.GetAttribute("lv")) == PlayerPrefs.GetInt("level"))
            {
                // Empty diamond or gold text is skipped, so an element can be present without
                // granting anything.
                foreach (XmlElement diamond in rewa.SelectNodes("diamond"))
                {
                    if(diamond.InnerText.Length >0)
                    {
                        PlayerPrefs.SetInt("diamond", PlayerPrefs.GetInt("diamond") + int.Parse(diamond.InnerText));
                    }
                }
                foreach (XmlElement gold in rewa.SelectNodes("gold"))
                {  
                    if(gold.InnerText.Length>0)
                    {
                        PlayerPrefs.SetInt("gold", PlayerPrefs.GetInt("gold") + int.Parse(gold.InnerText));
                    }
                }
                foreach(XmlElement store in rewa.SelectNodes("store"))
                {
                    // The name attribute holds '@'-separated item keys, and the inner text holds
                    // counts in the same order. Example: name "wheat@corn" with text "2@1" adds 2
                    // to wheat, 1 to corn, and 3 to currentStore. Empty names, as produced by a
                    // trailing '@', are skipped.
                    string[] names = store.GetAttribute("name").Trim().Split('@');
                    string[] numbers = store.InnerText.Trim().Split('@');
                    if(names.Length > 0)
                    {
                        for(int i = 0; i< names.Length; i++)
                        {
                            if(names[i]!=string.Empty)
                            {
                                PlayerPrefs.SetInt(names[i], PlayerPrefs.GetInt(names[i]) + int.Parse(numbers[i]));
                                currentStore += int.Parse(numbers[i]);
                            }
                        }
                    }
                }
                // Same parsing as the store block, but the totals are added to currentBarn.
                foreach (XmlElement barn in rewa.SelectNodes("barn"))
                {
                    string[] names = barn.GetAttribute("name").Trim().Split('@');
                    string[] numbers = barn.InnerText.Trim().Split('@');
                    if (names.Length > 0)
                    {
                        for (int i = 0; i < names.Length; i++)
                        {
                            if (names[i] != string.Empty)
                            {
                                PlayerPrefs.SetInt(names[i], PlayerPrefs.GetInt(names[i]) + int.Parse(numbers[i]));
                                currentBarn += int.Parse(numbers[i]);
                            }
                        }
                    }
                }
            }
        }
        // Replaces the banner with a full-screen ad; delayShowAd restores the banner after 3
        // seconds.
        AdsController.Instance.HideBanner();
        AdsController.Instance.ShowFull();
        StartCoroutine(delayShowAd());
    }
    IEnumerator delayShowAd()
    {
        yield return new WaitForSeconds(3.0f);
        AdsController.Instance.ShowBanner();
    }
    void Update()
    {
        // GetKey is true on every frame the key is held, not only the first.
        if (Input.GetKey(KeyCode.Escape))
        {
            Application.Quit();

        }
       
        // Example: 30 exp out of 50 fills the bar to 0.6.
        expBar.fillAmount = (float)currentExp / (float)totalExp;
        expText.text = currentExp + "/" + totalExp;
        levelText.text = PlayerPrefs.GetInt("level").ToString();
        goldText.text = PlayerPrefs.GetInt("gold").ToString();
        diamondText.text = PlayerPrefs.GetInt("diamond").ToString();
        // Levels up once per frame while below 45, carrying the excess exp. Example: at level 2
        // (threshold 25) with 31 exp, the level becomes 3, exp becomes 6 and the threshold becomes
        // 50. If the excess still reaches the new threshold, the next frame levels again.
        if (PlayerPrefs.GetInt("level") < 45 && currentExp >= totalExp)
        {
            PlayerPrefs.SetInt("level", PlayerPrefs.GetInt("level") + 1);
            int remainingExp = currentExp - totalExp;
            currentExp = remainingExp;
            SetTotalExp();
            Reward();
            levelUp.SetActive(true);
            SoundController.PlaySound(soundGame.levelup);
        }
        ResetAfterDay();
        // A zero direction makes the raycast a point test at the cursor's world position, limited
        // to layerMask.
        var raypos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        RaycastHit2D hit2D = Physics2D.Raycast(raypos, Vector2.zero, 100, layerMask);
        // Pressing on empty space while playing closes the menu and every popup, unless an item is
        // being dragged.
        if (hit2D.collider == null && dragItem== false && Input.GetMouseButtonDown(0) && gs == GameStage.playing)
        {
            DontShowTable();
            DontShowCQ();
        }
        // Actions fire on release over a collider. Factories are matched by a name containing
        // "Factory" plus the Unit tag; the cave and bay need exact names. Each action also
        // requires its ready flag, and for factories no drag in progress.
        if(hit2D.collider != null && dragItem== false && Input.GetMouseButtonUp(0))
        {
            
            if (hit2D.collider.name.Contains("Factory") && hit2D.collider.CompareTag("Unit"))
            {
                if (hit2D.collider.gameObject.GetComponent<FactoryController>().readyToProduct
                    && hit2D.collider.gameObject.GetComponent<FactoryController>().isDrag==false)
                {
                    hit2D.collider.gameObject.GetComponent<FactoryController>().AddListWaitMake();
                }
            } else if (hit2D.collider.name == "Cave")
            {
                if (hit2D.collider.gameObject.GetComponent<CaveController>().ready)
                {
                    hit2D.collider.gameObject.GetComponent<CaveController>().MakeHalo();
                }
            } else if (hit2D.collider.name == "Bay")
            {
                if (hit2D.collider.gameObject.GetComponent<BayController>().ready)
                {
                    hit2D.collider.gameObject.GetComponent<BayController>().AddBoat();
                }
            }
        }
    }
    /// <summary>
    /// Pausing saves through the same path as quitting, so the state is also written when the app
    /// goes to the background.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            OnApplicationQuit();
        }
    }
    /// <summary>
    /// Saves the counters and rebuilds each name list. Each list is cleared first so an empty
    /// collection stores an empty string, because its loop never runs. Otherwise every name is
    /// followed by '#', the format the Init methods split. Only the last write in each loop
    /// matters.
    /// </summary>
    void OnApplicationQuit()
    {
        PlayerPrefs.SetInt("currentBarn", currentBarn);
        PlayerPrefs.SetInt("currentStore", currentStore);
        PlayerPrefs.SetInt("currentExp", currentExp);
        string temp = string.Empty, tempF = string.Empty, tempFa = string.Empty, tempC = string.Empty, tempP = string.Empty,
            tempD = string.Empty, tempCa = string.Empty, tempWa = string.Empty;
        PlayerPrefs.SetString("nameAllField", string.Empty);
        PlayerPrefs.SetString("nameAllFactory", string.Empty);
        PlayerPrefs.SetString("nameAllCage", string.Empty);
        PlayerPrefs.SetString("nameAllPet", string.Empty);
        PlayerPrefs.SetString("nameAllTree", string.Empty);
        PlayerPrefs.SetString("nameAllDecore", string.Empty);
        PlayerPrefs.SetString("nameAllProduct", string.Empty);
        PlayerPrefs.SetString("nameAllWaterMachine", string.Empty);
        for (int i = 0; i < treesList.Count; i++)
        {
            temp = temp + treesList[i].name + "#";
            PlayerPrefs.SetString("nameAllTree", temp);
        }
        for (int i = 0; i < fieldsList.Count; i++)
        {
            tempF = tempF + fieldsList[i].name + "#";
            PlayerPrefs.SetString("nameAllField", tempF);
        }
        for (int i = 0; i < factorysList.Count; i++)
        {
            tempFa = tempFa + factorysList[i].name + "#";
            PlayerPrefs.SetString("nameAllFactory", tempFa);
        }
        for (int i = 0; i < cagesList.Count; i++)
        {
            tempC = tempC + cagesList[i].name + "#";
            PlayerPrefs.SetString("nameAllCage", tempC);
        }
        for (int i = 0; i < petsList.Count; i++)
        {
            tempP = tempP + petsList[i].name + "#";
            PlayerPrefs.SetString("nameAllPet", tempP);
        }
        for (int i = 0; i < decoresList.Count; i++)
        {
            tempD = tempD + decoresList[i].name + "#";
            PlayerPrefs.SetString("nameAllDecore", tempD);
        }
        for (int i = 0; i < productList.Count; i++)
        {
            tempCa = tempCa + productList[i].name + "#";
            PlayerPrefs.SetString("nameAllProduct", tempCa);
        }
        for (int i = 0; i < watermachineList.Count; i++)
        {
            tempWa = tempWa + watermachineList[i].name + "#";
            PlayerPrefs.SetString("nameAllWaterMachine", tempWa);
        }
        boardGUI.GetComponent<QuestBoardController>().SaveOut();
    }
    /// <summary>
    /// Sends a pooled icon toward a HUD target chosen by i: 1 store, 2 level, 3 gold, 4 diamond.
    /// Any other value leaves whatever target the pooled object already had. The collectgift sound
    /// always plays first, then the sound for that target, and the label reads "+number".
    /// </summary>
    public void InitItemFly(GameObject g, Sprite sp, int number, int i)
    {
        GameObject obj = ObjectPoolerManager.Instance.objectFlyPooler.GetPooledObject();
        SoundController.PlaySound(soundGame.collectgift);
        obj.SetActive(true);
        if (i == 1)
        {
            obj.GetComponent<itemFly>().target = obj.GetComponent<itemFly>().store;
            SoundController.PlaySound(soundGame.collectgift);
        }
        else if (i == 2)
        {
            obj.GetComponent<itemFly>().target = obj.GetComponent<itemFly>().level;
            SoundController.PlaySound(soundGame.collectgift);
        }
        else if (i == 3)
        {
            obj.GetComponent<itemFly>().target = obj.GetComponent<itemFly>().gold;
            SoundController.PlaySound(soundGame.collectcoin);
        }
        else if (i == 4)
        {
            obj.GetComponent<itemFly>().target = obj.GetComponent<itemFly>().diamond;
            SoundController.PlaySound(soundGame.collectdiamond);
        }
        obj.transform.position = g.transform.position;
        obj.GetComponent<itemFly>().image.sprite = sp;
        obj.GetComponent<itemFly>().text.text = "+" + number.ToString();
    }
    /// <summary>
    /// Does nothing when name is null. Otherwise it shows a pooled item with its sprite from
    /// Image/AllItem/&lt;name&gt;, placed at gg's world position plus the offset, labeled "-num",
    /// and passes index to itemFlyDown before Show.
    /// </summary>
    public void Inititemflydown(GameObject gg,string name,  int num, int index, float x, float y)
    {
        if (name!=null)
        {
            SoundController.PlaySound(soundGame.produce);
            GameObject gameObj = ObjectPoolerManager.Instance.itemFlyDownPooler.GetPooledObject();
            gameObj.GetComponent<itemFlyDown>().sp.sprite = Resources.Load<Sprite>("Image/AllItem/" + name);
            gameObj.SetActive(true);
            gameObj.transform.localPosition = new Vector3(gg.transform.position.x + x, gg.transform.position.y + y, gameObj.transform.position.z);
            gameObj.GetComponent<itemFlyDown>().index = index;
            gameObj.GetComponent<itemFlyDown>().text.text = "-" + num.ToString();
        gameObj.GetComponent<itemFlyDown>().Show();
        }
    }
    /// <summary>
    /// Places a pooled animation at g plus the offset and plays the Animator state named nameAnim
    /// on its first child. The sound follows the same name: tnt and boom share the rock sound, and
    /// an unmatched name plays the animation silently.
    /// </summary>
    public void InitAnimDestroyTool(string nameAnim, GameObject g, float x, float y)
    {
        GameObject aniobj = ObjectPoolerManager.Instance.animDestroyToolPooler.GetPooledObject();
        aniobj.SetActive(true);
        aniobj.transform.position = new Vector2(g.transform.position.x+x, g.transform.position.y+y);
        aniobj.transform.GetChild(0).GetComponent<Animator>().Play(nameAnim);
        switch (nameAnim)
        {
            case "saw":
                SoundController.PlaySound(soundGame.destroybigtree);
                break;
            case "axe":
                SoundController.PlaySound(soundGame.destroysmalltree);
                break;
            case "tnt":
                SoundController.PlaySound(soundGame.destroyrock);
                break;
            case "boom":
                SoundController.PlaySound(soundGame.destroyrock);
                break;
            case "shovel":
                SoundController.PlaySound(soundGame.shovel);
                break;
        }
    }
    /// <summary>
    /// Forwards to AdsController.
    /// </summary>
    public void Rate()
    {
        AdsController.Instance.Rate();
    }
    public void Link()
    {

    }
    /// <summary>
    /// Forwards to AdsController.
    /// </summary>
    public void Share()
    {
        AdsController.Instance.ShareLink();
    }
    /// <summary>
    /// The two values checked through gs: playing enables normal input, and tutorial limits it
    /// while the guide hand is in use.
    /// </summary>
    public enum GameStage
    {
        playing,
        tutorial
    }
}
