/*
 * A cave that is usable only from level 30, with its sprite updated every frame to match. A tap
 * shows a timer bar while the time saved under the cave's name lies in the future, and otherwise
 * shows a collect menu. MakeHalo, when ready is true, plays a shovel animation, saves a new ready
 * time and, half a second later, spawns a "halo" drop that is added to
 * GameController.gc.productList.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class CaveController : FarmObject {
	private SpriteRenderer sp;
	public Sprite open;
	public Sprite close;
	public bool ready;
	public Transform pointCake;
	public static CaveController cv;


	// Use this for initialization
	void Start () {
		cv = this;
		timeComplete = 600;
		sp = GetComponent<SpriteRenderer> ();
		
	}

	// Update is called once per frame
	void Update () {
		if(PlayerPrefs.GetInt("level")>=30){
			sp.sprite = open;
		}else
		{
			sp.sprite = close;
		}
		
		
		
		
	}
	public void MakeHalo()
	{
		if (ready) {
			GameController.gc.InitAnimDestroyTool( "shovel",gameObject ,0,0);
			// The next collection is set 600 minutes (10 hours) from now, keyed by the cave's
			// object name, which OnMouseUp checks.
			DateTimeUtils.GetInstance().PutDateTime(System.DateTime.Now.AddMinutes(600),gameObject.name);
			// Clearing ready makes repeat calls do nothing until ready is set again.
			ready = false;
			
			StartCoroutine(delay());
			print ("chay");
		}
		
	}
	IEnumerator delay(){
		yield return new WaitForSeconds (0.5f);
		GameObject itemDrop = GameObject.Instantiate (GameController.gc.itemDropCollect);
		itemDrop.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite> ("Image/AllItem/" + "halo");
		// Each drop's name combines "halo", the cave's name and the current time.
		itemDrop.name = "halo" + gameObject.name + System.DateTime.Now;
		itemDrop.GetComponent<ItemDrop> ().MyParent = gameObject;
		itemDrop.GetComponent<ItemDrop> ().nameOfproduct = "halo";		
		GameController.gc.productList.Add (itemDrop);
	}
	
	void OnMouseUp(){
		
		if (GameController.gs == GameController.GameStage.playing) {
			if (!GameController.moveObj) {
				if (PlayerPrefs.GetInt ("level") >= 30) {
					ready = false;
					
					// A positive duration means the saved time has not arrived yet.
					if (DateTimeUtils.GetInstance().GetDurationMinute(PlayerPrefs.GetString(gameObject.name))>0	) {
						GameController.gc.ShowCQ (GameController.gc.timeBar, gameObject, 0, 1);	
					} else {
						
						GameController.gc.ShowCQ (GameController.gc.cqCollect, gameObject, 1, 1);
						GameController.gc.cqCollect.transform.GetChild(0).GetComponent<Image>().sprite = GameController.gc.collectCave;
					}
				} else {
					GameController.gc.DisplayWarningText ("Require Level 30 To Unlock",gameObject,0,0);
				}
			}
		} 
	}
	
	void OnMouseDown(){
		if (GameController.gs == GameController.GameStage.playing) {
			if (!GameController.moveObj) {
				GameController.gc.DontShowCQ ();
				GameController.gc.DontShowTable ();
			}
		}
	}
	
}
