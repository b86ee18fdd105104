/*
 * Runs a fruit tree that grows in timed steps, can be harvested a set number of times, then dies
 * and is cut down with a tool. Start picks the growth time and animation prefix from the object's
 * name and, unless the tree is being dragged in, loads saved state through InitTree. Update sets
 * drag tinting and plays the animation for stage: 1 growing, 2 ready, 3 dead. Mouse callbacks open
 * GameController menus on release, harvest or cut on hover when readyToCollect or readyToDestroy
 * allow, and snap the tree to an isometric grid while it is the drag target. State goes to
 * PlayerPrefs under keys built from the object's name on quit or pause.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TreeController : FarmObject
{
    /// <summary>
    /// Prefix for animation states, which get 1, 2, 3 or die appended; removing "tree" from it
    /// gives the item key.
    /// </summary>
    private string nameAnim;
    public bool bigTree;
    public SpriteRenderer sp;
    /// <summary>
    /// Harvests taken so far; once it reaches totalNumberCollect the next harvest kills the tree.
    /// </summary>
    public int numberCollect;
    public int totalNumberCollect;
    private Camera mainCamera;
    /// <summary>
    /// Marks the one tree whose destroy menu is open; OnMouseUp clears it on every other tree in
    /// GameController's list.
    /// </summary>
    public bool isChosen;
    public BoxCollider2D box;
    public Animator anim;
    public bool readyToCollect;
    public bool readyToDestroy;


    // Use this for initialization
    void Start()
    {
        // Checks run in order and the first match wins; a name matching none keeps whatever
        // timeComplete it had and leaves nameAnim null. Times are minutes, as OnMouseOver adds
        // them with AddMinutes: appletree gets 15 times 60 = 900, cafetree 3 times 24 times 60 =
        // 4320.
        if (gameObject.name.Contains("appletree"))
        {
            timeComplete = 15 * 60;
            nameAnim = "appletree";
            
        }
        else if (gameObject.name.Contains("cacaotree"))
        {
            timeComplete = 48 * 60;
            nameAnim = "cacaotree";


        }
        else if (gameObject.name.Contains("cafetree"))
        {
            timeComplete = 3 * 24 * 60;
            nameAnim = "cafetree";

        }
        else if (gameObject.name.Contains("cherrytree"))
        {
            timeComplete = 24 * 60;
            nameAnim = "cherrytree";


        }
        else if (gameObject.name.Contains("raspberrytree"))
        {
            timeComplete = 20 * 60;
            nameAnim = "raspberrytree";

        }
        else if (gameObject.name.Contains("strawberrytree"))
        {
            timeComplete = 36 * 60;
            nameAnim = "strawberrytree";

        }

        mainCamera = Camera.main;
        // A tree being dragged in has no saved data to load; otherwise InitTree may replace the
        // timeComplete chosen above with the saved one.
        if (isDrag == false)
        {
            InitTree();

        }        
    }

    // Update is called once per frame
    void Update()
    {
        // While dragged, the sprite moves to the Canvas layer at order 52 and is red whenever
        // isCan is false; otherwise it is white on the Unit layer at order 2.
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


        switch (stage)
        {
            // The stored time is read under the object's name, the key OnMouseOver passes to
            // PutDateTime. A value in (timeComplete/2, timeComplete] plays frame 1 and one in (0,
            // timeComplete/2] frame 2; for appletree, 600 gives appletree1 and 300 gives
            // appletree2. A value above timeComplete plays neither.
            case 1:
                //check finished grow


                if (DateTimeUtils.GetInstance().GetDurationMinute(PlayerPrefs.GetString(gameObject.name)) <= timeComplete && DateTimeUtils.GetInstance().GetDurationMinute(PlayerPrefs.GetString(gameObject.name)) > timeComplete / 2)
                {
                    anim.Play(nameAnim + "1");
                }
                else if (DateTimeUtils.GetInstance().GetDurationMinute(PlayerPrefs.GetString(gameObject.name)) <= timeComplete / 2 && DateTimeUtils.GetInstance().GetDurationMinute(PlayerPrefs.GetString(gameObject.name)) > 0)
                {
                    anim.Play(nameAnim + "2");
                }
                // At zero or below the tree turns ready, and from the next frame case 2 plays the
                // ripe animation.
                if (DateTimeUtils.GetInstance().GetDurationMinute(PlayerPrefs.GetString(gameObject.name)) <= 0)
                {
                    stage = 2;
                }
                break;
            case 2:
                //Show can collect           
                anim.Play(nameAnim + "3");
                break;
            case 3:
                //tree die
                anim.Play(nameAnim+"die");

                break;


        }
        

    }

    public void InitTree()
    {
        // Keys match the three writes in OnApplicationQuit; a missing key reads as an empty string
        // or zero.
        para = PlayerPrefs.GetString(gameObject.name + "para");
        priceSell = PlayerPrefs.GetInt(gameObject.name + "sell");
        nameSell = PlayerPrefs.GetString(gameObject.name + "namesell");
        // The saved format is time@stage@count@x@y@z@Index, the same order OnApplicationQuit
        // writes. Split always gives at least one item, so empty data is skipped and other data
        // with fewer than seven fields throws here.
        string[] splitPara = para.Trim().Split('@');
        if (splitPara.Length > 1)
        {
            timeComplete = float.Parse(splitPara[0]);
            stage = int.Parse(splitPara[1]);
            numberCollect = int.Parse(splitPara[2]);

            transform.position = new Vector3(float.Parse(splitPara[3]), float.Parse(splitPara[4]), float.Parse(splitPara[5]));
            // currentPos is where a failed drop snaps back to and what the next save writes, so it
            // must follow the loaded position.
            currentPos = transform.position;
            Index = int.Parse(splitPara[6]);
        }
    }

    public void OnApplicationQuit()
    {
        // Saves currentPos rather than transform.position, so a tree mid-drag is stored at its
        // last committed spot.
        string saveData = timeComplete + "@" + stage + "@" + numberCollect + "@" + currentPos.x + "@" + currentPos.y + "@" + currentPos.z + "@" + Index;
        PlayerPrefs.SetString(gameObject.name + "para", saveData);
        PlayerPrefs.SetInt(gameObject.name + "sell", priceSell);
        PlayerPrefs.SetString(gameObject.name + "namesell", nameSell);
    }
    /// <summary>
    /// Saves on pause as well as on quit.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        if (pause)
        {

            OnApplicationQuit();
        }
    }

    /// <summary>
    /// Only when GameController.moveObj is on and nothing is claimed does the press make this tree
    /// the drag target for OnMouseDrag.
    /// </summary>
    public void OnMouseDown()
    {
        if (GameController.gs == GameController.GameStage.playing)
        {
            GameController.gc.DontShowCQ();
            GameController.gc.DontShowTable();

            if (GameController.moveObj == true && GameController.TargetMove == null)
            {
                GameController.TargetMove = this.gameObject;
            }
        }

        
    }

    /// <summary>
    /// Runs every frame the pointer is over the collider, so harvesting and cutting happen on hover
    /// once the ready flags allow.
    /// </summary>
    public void OnMouseOver()
    {        
	if(GameController.gs == GameController.GameStage.playing)
	{
	        // Stage leaves 2 in the same frame, which keeps later hover frames from harvesting
	        // again.
	        if (stage == 2 && readyToCollect == true)
	        {
	            // The store must have room: currentStore has to be below totalStore.
	            if (GameController.currentStore <= PlayerPrefs.GetInt("totalStore") - 1)
	            {
	                // With totalNumberCollect 3, harvests at counts 0, 1 and 2 regrow the tree and
	                // leave the count at 3, and the fourth harvest sets stage 3. Regrowth stores a
	                // new time of now plus timeComplete minutes.
	                if (numberCollect < totalNumberCollect)
	                {
	                    stage = 1;
	                    numberCollect++;
	                    DateTimeUtils.GetInstance().PutDateTime(DateTime.Now.AddMinutes(timeComplete), gameObject.name);

	                }

	                else
	                {
	                    stage = 3;
	                }
	                // Adds one to the count stored under the prefix without "tree", for example
	                // "apple" for appletree.
	                PlayerPrefs.SetInt(nameAnim.Replace("tree", string.Empty), PlayerPrefs.GetInt(nameAnim.Replace("tree", string.Empty)) + 1);
	                GameController.currentStore++;

	                //Change Image
	                Sprite img = Resources.Load<Sprite>("Image/AllItem/" + nameAnim.Replace("tree", string.Empty));
	                // Flies the fruit icon and a star out of the tree and adds 2 experience.
	                GameController.gc.InitItemFly(gameObject, img, 1, 1);

	                GameController.gc.InitItemFly(gameObject, GameController.gc.starSprite, 2, 2);
	                GameController.currentExp += 2;
	                
	                print(PlayerPrefs.GetInt(gameObject.name.Replace("tree", string.Empty)));
	            }
	            else
	            {               
	                GameController.gc.DisplayWarningText("Store Full", mainCamera.gameObject, 0, 0);
	            }
	        }
	        else if (stage == 3 && isChosen == true && readyToDestroy == true)
	        {
	            // Cutting needs a dead tree that is chosen and readyToDestroy. The list entry,
	            // both flags and the box collider are cleared first, so hover frames during the
	            // 1.2-second wait do not repeat the cut.
	            GameController.gc.treesList.Remove(gameObject);

	            readyToCollect = false;
	            readyToDestroy = false;

	            box.enabled = false;
	            // Big trees use up a saw and others an axe, matching the tool name OnMouseUp puts
	            // on the destroy menu.
	            if (bigTree)
	            {
	                PlayerPrefs.SetInt("saw", PlayerPrefs.GetInt("saw") - 1);
	                GameController.gc.InitAnimDestroyTool("saw", gameObject, .5f, .3f);
	            }
	            else
	            {
	                PlayerPrefs.SetInt("axe", PlayerPrefs.GetInt("axe") - 1);
	                GameController.gc.InitAnimDestroyTool("axe", gameObject, 1, .1f);

	            }

	            GameController.currentBarn--;
		    	DraggingItem.di.MouseUpObject();
	            GameController.gc.DontShowCQ();
	            // With the saved parameters deleted, a later InitTree under this name finds no
	            // data and skips loading.
	            PlayerPrefs.DeleteKey(gameObject.name + "para");
	            StartCoroutine(delayDestroy());

	        }
	   }
        
    }

	/// <summary>
	/// Waits 1.2 seconds after the tool animation starts, then destroys the tree.
	/// </summary>
	IEnumerator delayDestroy()
	{
		yield return new WaitForSeconds(1.2f);
		Destroy(gameObject);
	}

    /// <summary>
    /// Without a drag, release clears the drag target and opens the menu for the stage; after a
    /// drag it finishes the drop.
    /// </summary>
    public void OnMouseUp()
    {
        

        if (isDrag == false)
        {
            GameController.TargetMove = null;
            if (stage == 1)
            {
                // A growing tree shows its time bar above it plus the sale button.
                GameController.gc.ShowCQ(GameController.gc.timeBar, this.gameObject, 0f, 1.5f);
                GameController.gc.ShowCQ(GameController.gc.btnSale, this.gameObject, -1, .5f);
                GameController.gc.btnSale.GetComponent<SaleController>().Check(sp, priceSell, nameSell);
            }
            else if (stage == 2)
            {
                GameController.gc.ShowCQ(GameController.gc.cqCollect, this.gameObject, 1f, 1.5f);

                // The collect bubble's first child is renamed to nameAnim and given the collect
                // sprite.
                GameController.gc.cqCollect.transform.GetChild(0).name = nameAnim;
                GameController.gc.cqCollect.transform.GetChild(0).GetComponent<Image>().sprite = GameController.gc.collectTree;

                GameController.gc.ShowCQ(GameController.gc.btnSale, this.gameObject, -1, .5f);
                GameController.gc.btnSale.GetComponent<SaleController>().Check(sp, priceSell, nameSell);
            }
            else if (stage == 3)
            {
                isChosen = true;
                // Every entry in treesList must carry a TreeController, since each other tree's
                // isChosen is cleared here.
                for (int i = 0; i < GameController.gc.treesList.Count; ++i)
                {
                    if (GameController.gc.treesList[i] != gameObject)
                    {
                        GameController.gc.treesList[i].GetComponent<TreeController>().isChosen = false;
                    }
                }


                GameController.gc.ShowCQ(GameController.gc.cqDestroy, this.gameObject, 1f, 1.5f);
                if (bigTree)
                {
                    GameController.gc.cqDestroy.transform.GetChild(0).name = "saw";
                    GameController.gc.cqDestroy.transform.GetChild(0).GetComponent<Image>().sprite = GameController.gc.destroyBigTreeSprite;
                }
                else
                {
                    GameController.gc.cqDestroy.transform.GetChild(0).name = "axe";
                    GameController.gc.cqDestroy.transform.GetChild(0).GetComponent<Image>().sprite = GameController.gc.destroySmallTreeSprite;

                }
            }
        }
        else
        {
            // The child collider turned off during the drag comes back; isCan decides whether the
            // new spot is kept or the tree returns to currentPos.
            gameObject.transform.GetChild(0).GetComponent<PolygonCollider2D>().enabled = true;

            if (isCan == true)
            {
                isCan = false;
                currentPos = gameObject.transform.position;
            }
            else
            {
                gameObject.transform.position = currentPos;
            }

            GameController.TargetMove = null;

            isDrag = false;


        }


    }



    public void OnMouseDrag()
    {
        if (GameController.gs == GameController.GameStage.playing)
        {
            // Only the tree claimed in OnMouseDown moves, and only while GameController.moveObj is
            // still on.
            if (GameController.TargetMove == this.gameObject)
            {
                if (GameController.moveObj)
                {
                    if (gameObject.transform.GetChild(0).GetComponent<PolygonCollider2D>().enabled == true)
                    {
                        gameObject.transform.GetChild(0).GetComponent<PolygonCollider2D>().enabled = false;
                    }

                    isDrag = true;

                    float xx, yy;
                    // Snaps the pointer to an isometric cell: xx rounds x/2 - y and yy rounds x/2
                    // + y, with halves rounded away from zero.
                    Vector2 mousePos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
                    if (mousePos.x / 2 - mousePos.y > 0)
                    {
                        xx = (int)(mousePos.x / 2 - mousePos.y + 0.5f);
                    }
                    else
                    {
                        xx = (int)(mousePos.x / 2 - mousePos.y - 0.5f);
                    }


                    if (mousePos.x / 2 + mousePos.y > 0)
                    {
                        yy = (int)(mousePos.x / 2 + mousePos.y + 0.5f);
                    }
                    else
                    {
                        yy = (int)(mousePos.x / 2 + mousePos.y - 0.5f);
                    }



                    // Maps the cell back to world space as (xx + yy, (yy - xx)/2). A pointer at
                    // (3.2, 0.9) gives xx = round(0.7) = 1 and yy = round(2.5) = 3, so the tree
                    // goes to (4, 1, 0.02).
                    float unitWidth = 2 * xx + 2 * yy;
                    float unitHeight = yy - xx;



                    // z is 0.01 times yy - xx, so cells placed higher get a larger z; the camera
                    // then follows the tree.
                    gameObject.transform.position = new Vector3(unitWidth / 2, unitHeight / 2, (unitHeight) * 0.01f);
                    TouchManager.instance.UpdateCamWhenDragObj(gameObject.transform.position);

                }
            }
        }
       
    }
}
