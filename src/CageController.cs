/*
 * A draggable animal pen on the farm grid. InitCage restores its saved state and position from
 * PlayerPrefs, and OnApplicationQuit or a pause writes them back in the same '@' format. A press
 * in move mode claims GameController.TargetMove, and OnMouseDrag snaps only the claimant to the
 * isometric grid while Update tints it. Release either accepts the new spot or returns to
 * currentPos. A plain tap instead opens the feed menu, plus a sale button when the pen holds no
 * pets, and plays a species sound.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CageController : FarmObject
{
	public SpriteRenderer sp,sp1;
	public int numPet;
	public List<Transform> slot;
	private Camera mainCamera;
	public string nameOfFeed;
	public List<GameObject> myPet;


    void Start()
	{
	    mainCamera = Camera.main;
	}

	/// <summary>
	/// While dragging, both sprites are drawn on the Canvas layer at order 52 and turn red whenever
	/// isCan is false. Otherwise they return to white on the Unit layer.
	/// </summary>
	void Update()
	{
		if (isDrag) {

			sp.sortingLayerName = "Canvas";
			sp1.sortingLayerName = "Canvas";

			sp.sortingOrder = 52;
			sp1.sortingOrder = 52;
			if (isCan) {

				sp.color = Color.white;
				sp1.color = Color.white;

			} else {
				sp.color = Color.red;
				sp1.color = Color.red;
			}


		} else {
			sp.color = Color.white;
			sp.sortingLayerName = "Unit";
			sp.sortingOrder = 2;
			sp1.color = Color.white;
			sp1.sortingLayerName = "Unit";
			sp1.sortingOrder = 2;


		}
	}
	public void InitCage(){
	    if (gameObject.name == "chickenCage1")
	    {
	        // chickenCage1's sale price is forced to 2 gold before the values are read back below.
	        PlayerPrefs.SetInt(gameObject.name + "sell", 2);
	        PlayerPrefs.SetString(gameObject.name + "namesell", "gold");
	    }
		para = PlayerPrefs.GetString(gameObject.name+"para");
	    priceSell = PlayerPrefs.GetInt(gameObject.name + "sell");
	    nameSell = PlayerPrefs.GetString(gameObject.name + "namesell");
        // The expected layout is timeComplete@stage@numPet@x@y@z@Index. A missing key yields no
        // '@', so the block is skipped and the fields keep their current values.
        string[] dic = para.Trim().Split('@');
        if (dic.Length > 1)
        {
            timeComplete = int.Parse(dic[0]);
            stage = int.Parse(dic[1]);
			numPet = int.Parse(dic[2]);
            
            transform.position = new Vector3(float.Parse(dic[3]), float.Parse(dic[4]), float.Parse(dic[5]));
            // currentPos is the last accepted spot, and a rejected drag snaps back to it.
            currentPos = transform.position;
            Index = int.Parse(dic[6]);
        }
    }
		
	

    public void OnMouseDown()
    {
        if (GameController.gs == GameController.GameStage.playing)
        {
            GameController.gc.DontShowCQ();
            GameController.gc.DontShowTable();

            if (GameController.moveObj == true)
            {

                // Only the first pen pressed in move mode becomes the target; OnMouseDrag ignores
                // every other pen.
                if (GameController.TargetMove == null)
                {
                    GameController.TargetMove = gameObject;
                }
            }
        }
    }
    public void OnMouseUp()
    {
        if (GameController.gs == GameController.GameStage.playing)
        {
			// isDrag is set only by OnMouseDrag, so a press and release without dragging counts as
			// a tap.
			if (!isDrag) {
				GameController.TargetMove = null;
				GameController.gc.ShowCQ (GameController.gc.cqCage, gameObject, 1, 1);
				GameController.gc.cqCage.transform.GetChild (1).name = nameOfFeed;
				GameController.gc.cqCage.transform.GetChild (1).GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Image/AllItem/" + nameOfFeed);
                
				// Derives the pet name by stripping "feed": for example, "chickenfeed" becomes
				// "chicken".
				GameController.gc.cqCage.GetComponent<CQController> ().nameOfPet = nameOfFeed.Replace ("feed", string.Empty);

				// A pen can be offered for sale only while it holds no pets.
				if (myPet.Count == 0) {
					GameController.gc.ShowCQ (GameController.gc.btnSale, gameObject, -2.5f, 0);
					GameController.gc.btnSale.GetComponent<SaleController> ().Check (sp, priceSell, nameSell);
				}
			} else {

				// Re-enables the child collider that OnMouseDrag switched off.
				gameObject.transform.GetChild (0).GetComponent<PolygonCollider2D> ().enabled = true;
				// isCan is consumed here, so each drag must set it again to be accepted.
				if (isCan) {
					isCan = false;
					currentPos = gameObject.transform.position;
				} else {
					gameObject.transform.position = currentPos;
				}
				GameController.TargetMove = null;
				isDrag = false;
			}

		} 
		else  {
			// Outside normal play, this branch runs only during the chicken tutorial step, when
			// tut1 is done and tut2 is not, and it hard-wires chicken feed.
			if (PlayerPrefs.GetInt ("tut1") == 1 && PlayerPrefs.GetInt ("tut2") == 0)
			{
				GameController.gc.ShowCQ (GameController.gc.cqCage, gameObject,1,1);
				GameController.gc.cqCage.transform.GetChild (1).name = "chickenfeed";
				Sprite feedSprite = Resources.Load<Sprite> ("Image/AllItem/" + "chickenfeed");
				GameController.gc.cqCage.transform.GetChild (1).GetComponent<Image> ().sprite = feedSprite;
				GameController.gc.cqCage.GetComponent<CQController> ().nameOfPet = "chicken";

				if (GameController.step == 1) {
					GameController.gc.NextTut ("chickenfeed", 0.1f, 0, 1,true,22);

				} else if (GameController.step == 0) {
					GameController.gc.NextTut ("thuhoachPet", 0.1f, 0, 0,true,22);
				}


            }

		}

		// The sound plays for any stage when not in move mode. The first name match wins, so a
		// name containing both "rabbit" and "cow" gets the rabbit sound.
		if (!GameController.moveObj)
		{
			if (gameObject.name.Contains("rabbit"))
			{
				SoundController.PlaySound(soundGame.taprabbitcage);
			}
			else if (gameObject.name.Contains("cow"))
			{
				SoundController.PlaySound(soundGame.tapcowcage);
			}
			else if (gameObject.name.Contains("pig"))
			{
				SoundController.PlaySound(soundGame.tappigcage);
			}
			else if (gameObject.name.Contains("chicken"))
			{
				SoundController.PlaySound(soundGame.tapchickcage);
			}
			else if (gameObject.name.Contains("goat"))
			{
				SoundController.PlaySound(soundGame.tapgoatcage);
			}
			else if (gameObject.name.Contains("sheep"))
			{
				SoundController.PlaySound(soundGame.tapsheepcage);
			}
		}
        

    }

    public void OnMouseDrag()
    {
        if (GameController.gs == GameController.GameStage.playing)
        {
            if (GameController.moveObj == true)
            {
                if (GameController.TargetMove == gameObject)
                {
                    if (gameObject.transform.GetChild(0).GetComponent<PolygonCollider2D>().enabled == true)
                    {
                        gameObject.transform.GetChild(0).GetComponent<PolygonCollider2D>().enabled = false;
                    }
                    isDrag = true;
                    Vector2 dicGridPos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
                    int dx, dy;
                    // Adding or subtracting 0.5 before the int cast rounds half away from zero.
                    // For a mouse at (3, 0.2): dx is (int)(1.3+0.5)=1 and dy is (int)(1.7+0.5)=2,
                    // so the pen lands at (3, 0.5, 0.01).
                    if ((dicGridPos.x / 2f - dicGridPos.y) > 0)
                    {
                        dx = (int)(((dicGridPos.x / 2f - dicGridPos.y) + 0.5f));
                    }
                    else
                    {
                        dx = (int)(((dicGridPos.x / 2f - dicGridPos.y) - 0.5f));
                    }
                    if ((dicGridPos.x / 2f + dicGridPos.y) > 0)
                    {
                        dy = (int)(((dicGridPos.x / 2f + dicGridPos.y) + 0.5f));
                    }
                    else
                    {
                        dy = (int)(((dicGridPos.x / 2f + dicGridPos.y) - 0.5f));
                    }
                    float dicWPS_X = 2 * dx + 2 * dy;
                    float dicWPS_Y = dy - dx;
                    // The z value grows with grid y (0.01 per step), so pens higher on screen sit
                    // further back.
                    transform.position = new Vector3(dicWPS_X / 2, dicWPS_Y / 2, dicWPS_Y * 0.01f);
                    TouchManager.instance.UpdateCamWhenDragObj(transform.position);

                }
            }
        }
    }
    public void OnApplicationQuit()
    {
        // The field order must match what InitCage parses. currentPos is saved, not
        // transform.position, so an unfinished drag stores the last accepted spot.
        string dic = timeComplete + "@" + stage + "@" + numPet + "@" + currentPos.x + "@" + currentPos.y + "@" + currentPos.z + "@" + Index;
        PlayerPrefs.SetString(gameObject.name + "para", dic);
        PlayerPrefs.SetInt(gameObject.name +"sell", priceSell);
        PlayerPrefs.SetString(gameObject.name + "namesell", nameSell);
    }

    public void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            OnApplicationQuit();
        }
    }
}
