/*
 * Runs one crop plot through three stages: 1 empty, 2 growing, 3 ready. Planting and harvesting
 * happen in OnMouseOver while an item is dragged across the plot. Planting stores a finish time
 * under the object's name, and Update picks the growth animation from the minutes left and moves
 * to stage 3 when they run out. Tapping opens the panel for the current stage, and move mode drags
 * the plot on the same isometric grid the factory uses. Stage, crop and position persist through
 * one '@'-separated PlayerPrefs string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Field : FarmObject
{
    /// <summary>
    /// stageObject draws the crop and is hidden in stage 1; sp draws the plot itself.
    /// </summary>
    public SpriteRenderer stageObject;
    public SpriteRenderer sp;
    public string nameProduct;
    /// <summary>
    /// Gates checked in OnMouseOver: planting needs readyToGrow in stage 1, and harvesting needs
    /// readyToCollect in stage 3.
    /// </summary>
    public bool readyToGrow;
    public bool readyToCollect;
    public Animator anim;
    Camera mainCamera;
    public GameObject detecedEffect;
    void Start()
    {
        mainCamera = Camera.main;
    }
    void Update()
    {
        

        // While dragged, isEffect is cleared and the effect marker hidden. The plot is drawn above
        // the map and tinted red where FarmObject says it cannot be placed.
        if (isDrag)
        {
            isEffect = false;
            detecedEffect.SetActive(false);
            sp.sortingLayerName = "Canvas";
            sp.sortingOrder = 52;
            stageObject.sortingLayerName = "Canvas";
            stageObject.sortingOrder = 52;
            if (isCan)
            {
                sp.color = Color.white;
                stageObject.color = Color.white;
            }
            else
            {
                sp.color = Color.red;
                stageObject.color = Color.red;
            }

        }
        else
        {
            // sp's color is not reset here; OnMouseUp whitens it on drop.
            detecedEffect.SetActive(true);
            sp.sortingLayerName = "Unit";
            sp.sortingOrder = 2;
            stageObject.color = Color.white;
            stageObject.sortingLayerName = "Unit";
            stageObject.sortingOrder = 2;
        }
        // In stage 2, the animation depends on the minutes left. With timeComplete 10, 7 minutes
        // left plays nameProduct+"2" and 3 minutes left plays nameProduct+"3". At 0 or below,
        // neither plays this frame; the check below moves the plot to stage 3, and "full" plays
        // from the next frame.
        switch (stage)
        {
            case 1:
                stageObject.gameObject.SetActive(false);
                break;
            case 2:
                stageObject.gameObject.SetActive(true);
                if (DateTimeUtils.GetInstance().GetDurationMinute(PlayerPrefs.GetString(gameObject.name)) <= timeComplete && DateTimeUtils.GetInstance().GetDurationMinute(PlayerPrefs.GetString(gameObject.name)) > timeComplete / 2)
                {
                    anim.Play(nameProduct + "2");
                }
                else if (DateTimeUtils.GetInstance().GetDurationMinute(PlayerPrefs.GetString(gameObject.name)) <= timeComplete / 2 && DateTimeUtils.GetInstance().GetDurationMinute(PlayerPrefs.GetString(gameObject.name)) > 0)
                {
                    anim.Play(nameProduct + "3");
                }
                break;
            case 3:
                stageObject.gameObject.SetActive(true);
                anim.Play(nameProduct + "full");
                break;
        }

        if(stage == 2 && DateTimeUtils.GetInstance().GetDurationMinute(PlayerPrefs.GetString(gameObject.name)) <= 0)
        {
            stage = 3;
        }
    }
    /// <summary>
    /// The sale price defaults to 1 gold. Index is first read from its own key and is overridden
    /// when the saved string exists: [0] timeComplete, [1] stage, [2] nameProduct, [3..5] position,
    /// [6] Index. An empty crop name stays an empty piece, so 10@1@@... still puts the position at
    /// [3].
    /// </summary>
    public void InitField()
    {
        nameSell = "gold";
        priceSell = 1;
        para = PlayerPrefs.GetString(gameObject.name + "para");
        Index = PlayerPrefs.GetInt(gameObject.name + "index");
        string[] a = para.Trim().Split('@');
        if (a.Length > 1)
        {
            timeComplete = float.Parse(a[0]);
            stage = int.Parse(a[1]);
            nameProduct = a[2];
            transform.position = new Vector3(float.Parse(a[3]), float.Parse(a[4]), float.Parse(a[5]));
            currentPos = transform.position;
            Index = int.Parse(a[6]);
        }
    }

    /// <summary>
    /// Writes the layout InitField reads; the saved position is currentPos, the last accepted spot.
    /// </summary>
    public void OnApplicationQuit()
    {
        string a = timeComplete + "@" + stage + "@" + nameProduct + "@" + currentPos.x + "@" + currentPos.y + "@" + currentPos.z + "@" + Index;
        PlayerPrefs.SetString(gameObject.name + "para", a);
    }
    /// <summary>
    /// Pausing saves the same way quitting does.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            OnApplicationQuit();
        }
    }
    /// <summary>
    /// Closes open panels and, in move mode, claims TargetMove only if no object holds it.
    /// </summary>
    public void OnMouseDown()
    {
        if (GameController.gs == GameController.GameStage.playing)
        {
            GameController.gc.DontShowCQ();
            GameController.gc.DontShowTable();
            if (GameController.moveObj)
            {
                if (GameController.TargetMove == null)
                {
                    GameController.TargetMove = gameObject;
                }
            }
        }

    }

    /// <summary>
    /// A tap opens the panel for the stage (planting, time bar or collect) and shows the sale
    /// button in every stage.
    /// </summary>
    public void OnMouseUp()
    {
        if (GameController.gs == GameController.GameStage.playing)
        {
            if (!isDrag)
            {
                GameController.TargetMove = null;
                if (stage == 1)
                {
                    GameController.gc.ShowCQ(GameController.gc.cqField, gameObject, 1f, 1);
                }
                else if (stage == 2)
                {
                    GameController.gc.ShowCQ(GameController.gc.timeBar, gameObject, 0f, 0.5f);
                    if (PlayerPrefs.GetInt("finishprogressField") == 0)
                    {
                        GameController.gc.NextTut("finishProgress", 0.1f, 0f, 0, true, 22);
                    }
                }
                else if (stage == 3)
                {
                    GameController.gc.ShowCQ(GameController.gc.cqCollect, gameObject, 1f, 1f);
                    GameController.gc.cqCollect.transform.GetChild(0).GetComponent<Image>().sprite = GameController.gc.collectField;
                }
                GameController.gc.ShowCQ(GameController.gc.btnSale, gameObject, -1, 0f);
                GameController.gc.btnSale.GetComponent<SaleController>().Check(sp, priceSell, nameSell);
            }
            else
            {
                // Restores the footprint collider switched off while dragging, then keeps the drop
                // spot if FarmObject allowed it or snaps back to currentPos.
                gameObject.transform.GetChild(0).GetComponent<PolygonCollider2D>().enabled = true;
                if (isCan)
                {
                    isCan = false;
                    currentPos = gameObject.transform.position;
                }
                else
                {
                    gameObject.transform.position = currentPos;
                }
                sp.color = Color.white;
                GameController.TargetMove = null;
                isDrag = false;
            }

        }
        else
        {
            // Tutorial step 1: at step 0 a tap opens the collect panel; at step 1 an empty plot
            // opens the planting panel.
            if (PlayerPrefs.GetInt("tut1") == 0)
            {
                if (GameController.step == 0)
                {
                    GameController.gc.ShowCQ(GameController.gc.cqCollect, gameObject, 1f, 1f);
                    GameController.gc.NextTut("thuhoachRuong", 0.1f, 0f, 0, true, 22);
                }
                else if (GameController.step == 1 && stage == 1)
                {
                    GameController.gc.ShowCQ(GameController.gc.cqField, gameObject, 1f, 1);
                    GameController.gc.NextTut("weed", 0.1f, 0f, 1, true, 22);
                }
            }
        }

    }

    /// <summary>
    /// Runs every frame the pointer is over the plot while an item is dragged outside move mode.
    /// Changing the stage makes each plot act once per pass.
    /// </summary>
    public void OnMouseOver()
    {
        if (GameController.dragItem && !GameController.moveObj)
        {
            if (stage == 1 && readyToGrow)
            {
                // Seed stock is the PlayerPrefs count under nameProduct; planting spends one and
                // frees one store slot.
                if (PlayerPrefs.GetInt(nameProduct) >= 1)
                {
                    SoundController.PlaySound(soundGame.seed);
                    stage = 2;
                    DateTimeUtils.GetInstance().PutDateTime(DateTime.Now.AddMinutes(timeComplete), gameObject.name);
                    PlayerPrefs.SetInt(nameProduct, PlayerPrefs.GetInt(nameProduct) - 1);
                    GameController.currentStore--;
                }
                else
                {
                    // The activeSelf check opens the not-enough dialog only once, and clearing
                    // dragItem stops further plots from reacting.
                    if (!GameController.gc.notenoughfieldandpetGUI.activeSelf)
                    {
                        GameController.gc.notenoughfieldandpetGUI.GetComponent<NotEnoughFieldAndPet>().MyObject = gameObject;
                        GameController.gc.notenoughfieldandpetGUI.SetActive(true);
                        GameController.dragItem = false;
                        GameController.gc.notenoughfieldandpetGUI.GetComponent<NotEnoughFieldAndPet>().displayImg.sprite = Resources.Load<Sprite>("Image/AllItem/" + nameProduct);
                    }
                }
                // Tutorial step 1 ends on this planting attempt, whether or not a seed was spent.
                if (PlayerPrefs.GetInt("tut1") == 0 && GameController.step == 1)
                {
                    GameController.gc.NextTut("chickenCage1", 0.3f, 0f, 0, true, 22);
                    PlayerPrefs.SetInt("tut1", 1);
                }
            }
            else if (stage == 3 && readyToCollect)
            {
                // A harvest yields 2, so it needs two free store slots. With totalStore 50, a
                // currentStore of 48 passes and becomes 50, while 49 shows Store Full.
                if (GameController.currentStore <= PlayerPrefs.GetInt("totalStore") - 2)
                {
                    stage = 1;
                    PlayerPrefs.SetInt(nameProduct, PlayerPrefs.GetInt(nameProduct) + 2);
                    GameController.currentStore += 2;
                    Sprite s = Resources.Load<Sprite>("Image/AllItem/" + nameProduct);
                    GameController.gc.InitItemFly(gameObject, s, 2, 1);
                    GameController.gc.InitItemFly(gameObject, GameController.gc.starSprite, 2, 2);
                    GameController.currentExp += 2;
                    // The plot goes back to stage 1 with no crop assigned.
                    nameProduct = string.Empty;
                    SoundController.PlaySound(soundGame.collectfield);
                }
                else
                {
                    GameController.gc.DisplayWarningText("Store Full", gameObject, 0f, 0f);
                }

                if (PlayerPrefs.GetInt("tut1") == 0 && GameController.step == 0)
                {
                    GameController.gc.NextTut(null, 0f, 0f, 1, false, 22);
                }
            }
        }
    }
    public void OnMouseDrag()
    {
        if (GameController.gs == GameController.GameStage.playing)
        {
            if (GameController.moveObj)
            {
                if (GameController.TargetMove == gameObject)
                {
                    if (gameObject.transform.GetChild(0).GetComponent<PolygonCollider2D>().enabled)
                    {
                        gameObject.transform.GetChild(0).GetComponent<PolygonCollider2D>().enabled = false;
                    }
                    isDrag = true;
                    int a, b;
                    Vector2 x = mainCamera.ScreenToWorldPoint(Input.mousePosition);
                    if (x.x / 2 - x.y > 0)
                    {
                        a = (int)(x.x / 2 - x.y + 0.5f);
                    }
                    else
                    {
                        a = (int)(x.x / 2 - x.y - 0.5f);
                    }
                    if (x.x / 2 + x.y > 0)
                    {
                        b = (int)(x.x / 2 + x.y + 0.5f);
                    }
                    else
                    {
                        b = (int)(x.x / 2 + x.y - 0.5f);
                    }

                    float xx = (2 * a + 2 * b);
                    float yy = (b - a);

                    gameObject.transform.position = new Vector3(xx / 2, yy / 2, yy * 0.01f);
                    TouchManager.instance.UpdateCamWhenDragObj(transform.position);
                }
            }
        }
    }
    /// <summary>
    /// Leaving a water machine's effect area ends the effect on this plot and removes it from that
    /// machine's objEffect list; other must carry DetectedEffectOfWaterMachine.
    /// </summary>
    public void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.name.Contains("DetectedEffectWaterMachine"))
        {
            print(gameObject.name + "thaot ra");
            isEffect = false;
            other.gameObject.GetComponent<DetectedEffectOfWaterMachine>().MyBuild.objEffect.Remove(gameObject);
            
        }
    }
}
