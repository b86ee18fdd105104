/*
 * A toolbar item the player presses, drags and releases to act on a world object: planting or
 * harvesting fields, collecting or clearing trees, feeding or collecting pets, starting factory or
 * Bay production, clearing wood, or readying the Cave. MouseDownObject records the start position,
 * marks itself as the static di, and arms flags on the target's controllers. The target is picked
 * by the name or tag of the object reached through MyObject's CQController. DragGameObject moves
 * the item under the cursor only while GameController.dragItem is true, and MouseUpObject snaps it
 * back and clears any flags still armed. Every entry point first checks that the saved "level" is
 * at least level, and tutorial progress (PlayerPrefs tut keys plus GameController.step) decides
 * which NextTut calls fire.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class DraggingItem : MonoBehaviour
{
    /// <summary>
    /// Handed by reference to DisplayComponentProduct when the target is a Factory or Bay, together
    /// with numberComponent.
    /// </summary>
    public List<string> nameComponent;
    public List<int> numberComponent;
    /// <summary>
    /// Holder of a CQController whose own MyObject is the real target; that target's name or tag
    /// chooses every branch below.
    /// </summary>
    public GameObject MyObject;
    /// <summary>
    /// Captured on mouse down and restored on mouse up, so the item returns to its slot after each
    /// drag.
    /// </summary>
    public Vector3 originPos;
    Camera mainCamera;
    /// <summary>
    /// Production time copied into the armed Field (quartered when isEffect), FactoryController or
    /// BayController.bc timeComplete.
    /// </summary>
    public float timeForField;
    /// <summary>
    /// Shows the stock count saved in PlayerPrefs under this GameObject's name; refreshed only when
    /// sl is assigned.
    /// </summary>
    public Text number;
    public Image sl;
    Image image;
    /// <summary>
    /// Indicator shown while the item is unlocked and not being held.
    /// </summary>
    public GameObject muiten;
    /// <summary>
    /// Item currently pressed; set on mouse down and cleared on mouse up unless the not-enough
    /// popup is open.
    /// </summary>
    public static DraggingItem di;
    /// <summary>
    /// Minimum saved player level needed to use the item.
    /// </summary>
    public int level;
    /// <summary>
    /// Caches the camera for DragGameObject and the Image that Update tints.
    /// </summary>
    void Start()
    {
        mainCamera = Camera.main;
        image = GetComponent<Image>();
    }
    /// <summary>
    /// Shows sl at once; Update hides it again on the next frame if the item is still locked.
    /// </summary>
    void OnEnable()
    {
        if (sl != null)
        {
            sl.gameObject.SetActive(true);
        }
    }
    void OnDisable()
    {

    }
    /// <summary>
    /// Polls PlayerPrefs every frame so the lock state and count follow level-ups without any
    /// event.
    /// </summary>
    void Update()
    {
        if (sl != null)
        {
            number.text = PlayerPrefs.GetInt(gameObject.name).ToString();
        }
        // Example: with level 3 and a saved level of 2, the else branch greys the image to 0.3 and
        // hides muiten and sl.
        if (PlayerPrefs.GetInt("level") >= level)
        {
            image.color = new Color(1, 1, 1, 255);
            if (muiten != null)
            {
                // Keeps the indicator hidden on the held item, which MouseDownObject hid.
                if (di != this)
                {
                    muiten.SetActive(true);
                }
            }
            if (sl != null)
            {
                sl.gameObject.SetActive(true);
            }

        }
        else
        {
            image.color = new Color(0.3f, 0.3f, 0.3f, 255);
            if (muiten != null)
            {
                muiten.SetActive(false);
            }
            if (sl != null)
            {
                sl.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Called every frame of a drag; the position passed to ScreenToWorldPoint uses z 200, so the
    /// item sits 200 units in front of the camera. Nothing moves unless MouseDownObject set
    /// GameController.dragItem; for example, a stage-3 tree with no stock leaves it false.
    /// </summary>
    public void DragGameObject()
    {
        if (PlayerPrefs.GetInt("level") >= level)
        {
            if (GameController.dragItem)
            {
                gameObject.transform.position = mainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 200));

                if (GameController.gc.displayComponent.activeSelf)
                {
                    // Keeps the component panel 1.8 units above the item, the same offset
                    // MouseDownObject uses when opening it.
                    GameController.gc.displayComponent.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 1.8f, gameObject.transform.position.z);
                }
            }
        }
    }

    /// <summary>
    /// Undoes what MouseDownObject armed, after the action has had its chance during the drag. The
    /// whole body is skipped while notenoughfieldandpetGUI is open, so the popup keeps its item and
    /// di stays set.
    /// </summary>
    public void MouseUpObject()
    {
        if (PlayerPrefs.GetInt("level") >= level)
        {
            if (!GameController.gc.notenoughfieldandpetGUI.activeSelf)
            {
                GameController.dragItem = false;
                gameObject.transform.position = originPos;
                string nameF = string.Empty;
                // Disarms every stage-1 field (flag and product name) and every stage-3 field,
                // matching the fields MouseDownObject armed.
                if (MyObject.GetComponent<CQController>().MyObject.name.Contains("field"))
                {
                    foreach (GameObject f in GameController.gc.fieldsList)
                    {
                        if (f.GetComponent<Field>().stage == 1)
                        {
                            f.GetComponent<Field>().readyToGrow = false;
                            f.GetComponent<Field>().nameProduct = string.Empty;
                            if (PlayerPrefs.GetInt("tut1") == 0)
                            {
                                if (GameController.step == 1)
                                {
                                    // With several stage-1 fields, nameF ends up as the last one
                                    // in fieldsList.
                                    nameF = f.name;
                                }
                            }
                        }
                        else if (f.GetComponent<Field>().stage == 3)
                        {
                            f.GetComponent<Field>().readyToCollect = false;
                        }
                        else if (f.GetComponent<Field>().stage == 2)
                        {
                            if (PlayerPrefs.GetInt("tut1") == 0)
                            {
                                if (GameController.step == 2)
                                {
                                    nameF = f.name;
                                }
                            }
                        }
                    }
                    // Tutorial 1: step 0 points at "field4", step 1 at the field found above.
                    if (PlayerPrefs.GetInt("tut1") == 0)
                    {
                        if (GameController.step == 0)
                        {
                            GameController.gc.NextTut("field4", 0.3f, 0, 0, true, 22);
                        }
                        if (GameController.step == 1)
                        {
                            GameController.gc.NextTut(nameF, 0.3f, 0, 1, true, 22);
                        }
                    }
                    if (PlayerPrefs.GetInt("tut1") == 1)
                    {
                        if (PlayerPrefs.GetInt("tut2") == 0)
                        {
                            if (GameController.step == 0)
                            {
                                // Centres the camera on chickenCage1 in x and y but keeps its z,
                                // so the view depth is unchanged.
                                GameObject target = GameObject.Find("chickenCage1");
                                Camera.main.gameObject.transform.position = new Vector3(target.transform.position.x, target.transform.position.y, Camera.main.transform.position.z);
                            }
                        }
                    }

                }
                // Clears collection on every tree and both the chosen and destroy flags on the
                // chosen tree.
                if (MyObject.GetComponent<CQController>().MyObject.name.Contains("tree"))
                {
                    foreach (GameObject t in GameController.gc.treesList)
                    {
                        if (t.GetComponent<TreeController>().readyToCollect)
                        {
                            t.GetComponent<TreeController>().readyToCollect = false;
                        }
                        if (t.GetComponent<TreeController>().isChosen)
                        {
                            t.GetComponent<TreeController>().isChosen = false;
                            t.GetComponent<TreeController>().readyToDestroy = false;
                        }
                    }
                }

                // Feeding is checked first; because of the else-if, a pet with both flags set
                // keeps readyToCollect.
                if (MyObject.GetComponent<CQController>().MyObject.name.Contains("Cage"))
                {
                    foreach (GameObject c in GameController.gc.petsList)
                    {
                        if (c.GetComponent<PetController>().readyToFeed)
                        {
                            c.GetComponent<PetController>().readyToFeed = false;

                        }
                        else if (c.GetComponent<PetController>().readyToCollect)
                        {
                            c.GetComponent<PetController>().readyToCollect = false;
                        }
                    }
                    if (PlayerPrefs.GetInt("tut1") == 1)
                    {
                        if (PlayerPrefs.GetInt("tut2") == 0)
                        {
                            if (GameController.step == 0)
                            {
                                GameController.gc.NextTut("chickenCage1", 0.3f, 0, 0, true, 22);
                            }
                            if (GameController.step == 1)
                            {
                                GameController.gc.NextTut("chickenCage1", 0.3f, 0, 1, true, 22);
                            }
                        }
                    }

                }
                // Factory and Bay hide the component panel here instead of calling DontShowCQ
                // below.
                if (MyObject.GetComponent<CQController>().MyObject.name.Contains("Factory"))
                {
                    GameController.gc.displayComponent.SetActive(false);
                    if (PlayerPrefs.GetInt("tut4") == 0)
                    {
                        if (PlayerPrefs.GetInt("tut1") == 1)
                        {
                            if (PlayerPrefs.GetInt("tut2") == 1)
                            {
                                if (PlayerPrefs.GetInt("tut3") == 1)
                                {
                                    if (GameController.step == 1)
                                    {
                                        GameController.gc.NextTut("chickenfeedproduct", 0.1f, 0, 1, true, 22);
                                    }
                                }
                            }
                        }
                    }

                }
                if (MyObject.GetComponent<CQController>().MyObject.name.Contains("Bay"))
                {
                    GameController.gc.displayComponent.SetActive(false);
                }
                // Wood is matched by tag rather than name, unlike the other targets.
                if (MyObject.GetComponent<CQController>().MyObject.tag == "wood")
                {
                    foreach (GameObject w in GameController.gc.woodList)
                    {
                        if (w.GetComponent<WoodController>().readyToDestroy)
                        {
                            w.GetComponent<WoodController>().readyToDestroy = false;
                        }
                    }
                }
                // Every other target closes its CQ menu through DontShowCQ.
                if (!MyObject.GetComponent<CQController>().MyObject.name.Contains("Factory"))
                {
                    if (!MyObject.GetComponent<CQController>().MyObject.name.Contains("Bay"))
                    {
                        GameController.gc.DontShowCQ();
                    }
                }
            }
        }
        // Runs even when the item is locked, so di is released on any mouse up while the popup is
        // closed.
        if (!GameController.gc.notenoughfieldandpetGUI.activeSelf)
        {
            di = null;
        }
    }
    /// <summary>
    /// Arms the target's controllers for the upcoming drag, working out from the target's kind and
    /// stage which objects react.
    /// </summary>
    public void MouseDownObject()
    {
        if (PlayerPrefs.GetInt("level") >= level)
        {
            di = this;
            originPos = gameObject.transform.position;
            if (muiten != null)
            {
                muiten.SetActive(false);
            }
            // The target field's stage decides the action, and it is applied to every field at
            // that same stage. Example: target at stage 1 with timeForField 60 sets readyToGrow
            // and nameProduct on all stage-1 fields, and timeComplete to 60, or 15 where isEffect
            // is set.
            if (MyObject.GetComponent<CQController>().MyObject.name.Contains("field"))
            {
                GameController.dragItem = true;
                foreach (GameObject f in GameController.gc.fieldsList)
                {
                    if (MyObject.GetComponent<CQController>().MyObject.GetComponent<Field>().stage == 1)
                    {
                        if (f.GetComponent<Field>().stage == 1)
                        {
                            f.GetComponent<Field>().readyToGrow = true;
                            f.GetComponent<Field>().readyToCollect = false;
                            f.GetComponent<Field>().nameProduct = gameObject.name;
                            if (!f.GetComponent<Field>().isEffect)
                            {
                                f.GetComponent<Field>().timeComplete = timeForField;
                            }
                            else
                            {
                                f.GetComponent<Field>().timeComplete = timeForField / 4;
                            }
                        }
                    }
                    else if (MyObject.GetComponent<CQController>().MyObject.GetComponent<Field>().stage == 3)
                    {
                        if (f.GetComponent<Field>().stage == 3)
                        {
                            f.GetComponent<Field>().readyToCollect = true;
                            f.GetComponent<Field>().readyToGrow = false;

                        }
                    }
                }
                // Tutorial 1 prompts are cleared (null target, hidden) on steps 0 and 1 while the
                // drag is in progress.
                if (PlayerPrefs.GetInt("tut1") == 0)
                {
                    if (GameController.step == 0)
                    {
                        GameController.gc.NextTut(null, 0f, 0, 0, false, 22);
                    }
                    if (GameController.step == 1)
                    {
                        GameController.gc.NextTut(null, 0f, 0, 1, false, 22);
                    }
                }
            }
            // A stage-2 tree arms collection on trees whose name contains this item's name. A
            // stage-3 tree needs at least one of this item in stock to arm the chosen trees for
            // removal; otherwise it opens the not-enough popup.
            if (MyObject.GetComponent<CQController>().MyObject.name.Contains("tree"))
            {
                if (MyObject.GetComponent<CQController>().MyObject.GetComponent<FarmObject>().stage == 2)
                {
                    GameController.dragItem = true;
                    foreach (GameObject t in GameController.gc.treesList)
                    {
                        if (t.name.Contains(gameObject.name))
                        {
                            t.GetComponent<TreeController>().readyToCollect = true;
                        }
                    }
                }
                if (MyObject.GetComponent<CQController>().MyObject.GetComponent<FarmObject>().stage == 3)
                {
                    if (PlayerPrefs.GetInt(gameObject.name) >= 1)
                    {
                        GameController.dragItem = true;
                        foreach (GameObject t in GameController.gc.treesList)
                        {
                            if (t.GetComponent<TreeController>().isChosen)
                            {
                                t.GetComponent<TreeController>().readyToDestroy = true;
                            }
                        }
                    }
                    else
                    {
                        if (!GameController.gc.notenoughfieldandpetGUI.activeSelf)
                        {
                            // The popup receives this item and the sprite loaded from Resources
                            // "Image/AllItem/<item name>"; the activeSelf check stops an open
                            // popup being overwritten.
                            GameController.gc.notenoughfieldandpetGUI.GetComponent<NotEnoughFieldAndPet>().MyObject = gameObject;
                            GameController.gc.notenoughfieldandpetGUI.SetActive(true);
                            GameController.gc.notenoughfieldandpetGUI.GetComponent<NotEnoughFieldAndPet>().displayImg.sprite = Resources.Load<Sprite>("Image/AllItem/" + gameObject.name);
                        }
                    }
                }
            }

            // Only pets whose name contains the cage's nameOfPet react. A stage-1 pet is armed for
            // feeding by any item named with "feed", and a stage-3 pet for collection only by
            // exactly "thuhoachPet".
            if (MyObject.GetComponent<CQController>().MyObject.name.Contains("Cage"))
            {
                GameController.dragItem = true;
                foreach (GameObject c in GameController.gc.petsList)
                {
                    if (c.name.Contains(MyObject.GetComponent<CQController>().nameOfPet))
                    {
                        if (c.GetComponent<FarmObject>().stage == 1 && gameObject.name.Contains("feed"))
                        {
                            c.GetComponent<PetController>().readyToFeed = true;
                        }
                        else if (c.GetComponent<FarmObject>().stage == 3 && gameObject.name == "thuhoachPet")
                        {
                            c.GetComponent<PetController>().readyToCollect = true;
                        }
                    }
                }
                if (PlayerPrefs.GetInt("tut1") == 1)
                {
                    if (PlayerPrefs.GetInt("tut2") == 0)
                    {
                        if (GameController.step == 0)
                        {
                            GameController.gc.NextTut(null, 0f, 0, 0, false, 22);
                        }
                        if (GameController.step == 1)
                        {
                            GameController.gc.NextTut(null, 0f, 0, 1, false, 22);
                        }
                    }


                }

            }
            // The factory's four component lists are emptied before each new selection, then the
            // panel is placed above the item and filled from this item's lists.
            if (MyObject.GetComponent<CQController>().MyObject.name.Contains("Factory"))
            {
                GameController.dragItem = true;
                MyObject.GetComponent<CQController>().MyObject.GetComponent<FactoryController>().nameComponentNotEnough.Clear();
                MyObject.GetComponent<CQController>().MyObject.GetComponent<FactoryController>().numberComponentNotEnough.Clear();
                MyObject.GetComponent<CQController>().MyObject.GetComponent<FactoryController>().nameComponent.Clear();
                MyObject.GetComponent<CQController>().MyObject.GetComponent<FactoryController>().numberComponent.Clear();

                GameController.gc.displayComponent.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 1.8f, gameObject.transform.position.z);

                // These are list references, not copies, so later changes to nameComponent or
                // numberComponent show through the panel.
                GameController.gc.displayComponent.GetComponent<DisplayComponentProduct>().listComponent = nameComponent;
                GameController.gc.displayComponent.GetComponent<DisplayComponentProduct>().listNumber = numberComponent;
                GameController.gc.displayComponent.GetComponent<DisplayComponentProduct>().MyObject = MyObject.GetComponent<CQController>().MyObject;
                GameController.gc.displayComponent.SetActive(true);
                // Only factories flagged isChosen are armed with this product and its time.
                foreach (GameObject f in GameController.gc.factorysList)
                {
                    if (f.GetComponent<FactoryController>().isChosen)
                    {
                        f.GetComponent<FactoryController>().readyToProduct = true;
                        f.GetComponent<FactoryController>().nameProduct = gameObject.name;
                        f.GetComponent<FactoryController>().timeComplete = timeForField;
                    }
                }
                if (PlayerPrefs.GetInt("tut4") == 0)
                {
                    if (PlayerPrefs.GetInt("tut1") == 1)
                    {
                        if (PlayerPrefs.GetInt("tut2") == 1)
                        {
                            if (PlayerPrefs.GetInt("tut3") == 1)
                            {
                                if (GameController.step == 1)
                                {
                                    GameController.gc.NextTut(null, 0f, 0, 1, false, 22);
                                }
                            }
                        }
                    }
                }
            }
            // The lists are cleared on the target's BayController, but ready, nameProduct and
            // timeComplete go to the static BayController.bc.
            if (MyObject.GetComponent<CQController>().MyObject.name.Contains("Bay"))
            {
                GameController.dragItem = true;
                MyObject.GetComponent<CQController>().MyObject.GetComponent<BayController>().nameComponentNotEnough.Clear();
                MyObject.GetComponent<CQController>().MyObject.GetComponent<BayController>().numberComponentNotEnough.Clear();
                MyObject.GetComponent<CQController>().MyObject.GetComponent<BayController>().nameComponent.Clear();
                MyObject.GetComponent<CQController>().MyObject.GetComponent<BayController>().numberComponent.Clear();
                GameController.gc.displayComponent.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 1.8f, gameObject.transform.position.z);
                GameController.gc.displayComponent.GetComponent<DisplayComponentProduct>().listComponent = nameComponent;
                GameController.gc.displayComponent.GetComponent<DisplayComponentProduct>().listNumber = numberComponent;
                GameController.gc.displayComponent.GetComponent<DisplayComponentProduct>().MyObject = MyObject.GetComponent<CQController>().MyObject;
                GameController.gc.displayComponent.SetActive(true);
                BayController.bc.ready = true;
                BayController.bc.nameProduct = gameObject.name;
                BayController.bc.timeComplete = timeForField;
                print(BayController.bc.timeComplete);
            }
            // Wood removal needs at least one of this item in stock; otherwise the same not-enough
            // popup opens as for stage-3 trees.
            if (MyObject.GetComponent<CQController>().MyObject.tag == "wood")
            {
                if (PlayerPrefs.GetInt(gameObject.name) >= 1)
                {
                    GameController.dragItem = true;
                    if (MyObject.GetComponent<CQController>().MyObject.GetComponent<WoodController>().isChosen)
                    {
                        MyObject.GetComponent<CQController>().MyObject.GetComponent<WoodController>().readyToDestroy = true;
                    }
                }
                else
                {
                    if (!GameController.gc.notenoughfieldandpetGUI.activeSelf)
                    {
                        GameController.gc.notenoughfieldandpetGUI.GetComponent<NotEnoughFieldAndPet>().MyObject = gameObject;
                        GameController.gc.notenoughfieldandpetGUI.SetActive(true);
                        GameController.gc.notenoughfieldandpetGUI.GetComponent<NotEnoughFieldAndPet>().displayImg.sprite = Resources.Load<Sprite>("Image/AllItem/" + gameObject.name);
                    }
                }
            }
            // Exact name match, unlike the Contains checks above.
            if (MyObject.GetComponent<CQController>().MyObject.name == "Cave")
            {
                GameController.dragItem = true;
                MyObject.GetComponent<CQController>().MyObject.GetComponent<CaveController>().ready = true;
            }
        }
        else
        {

            // Locked item: dragItem stays false, so it never moves. Bay and Factory lists are
            // still cleared and their production disarmed.
            if (MyObject.GetComponent<CQController>().MyObject.name.Contains("Bay"))
            {
                MyObject.GetComponent<CQController>().MyObject.GetComponent<BayController>().nameComponentNotEnough.Clear();
                MyObject.GetComponent<CQController>().MyObject.GetComponent<BayController>().numberComponentNotEnough.Clear();
                MyObject.GetComponent<CQController>().MyObject.GetComponent<BayController>().nameComponent.Clear();
                MyObject.GetComponent<CQController>().MyObject.GetComponent<BayController>().numberComponent.Clear();
                BayController.bc.ready = false;
            }
            if (MyObject.GetComponent<CQController>().MyObject.name.Contains("Factory"))
            {
                MyObject.GetComponent<CQController>().MyObject.GetComponent<FactoryController>().nameComponentNotEnough.Clear();
                MyObject.GetComponent<CQController>().MyObject.GetComponent<FactoryController>().numberComponentNotEnough.Clear();
                MyObject.GetComponent<CQController>().MyObject.GetComponent<FactoryController>().nameComponent.Clear();
                MyObject.GetComponent<CQController>().MyObject.GetComponent<FactoryController>().numberComponent.Clear();
                foreach (GameObject f in GameController.gc.factorysList)
                {
                    if (f.GetComponent<FactoryController>().isChosen)
                    {
                        f.GetComponent<FactoryController>().readyToProduct = false;
                    }
                }
            }

        }
    }
}
