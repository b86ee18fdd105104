/*
 * A movable decoration that uses the same grid dragging, snap-back and PlayerPrefs persistence as
 * the pens. It also stores a flip flag, xoay, that mirrors the sprite around Y. A tap opens a sale
 * button and a rotate button. Its saved format has no pet count and appends xoay:
 * timeComplete@stage@x@y@z@Index@xoay.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class DecoreController : FarmObject {
	public SpriteRenderer sp;
	private Camera mainCamera;
	public int xoay;


	// Use this for initialization
	void Start () {
		// Saved state is loaded only for an object that is not already being dragged when it
		// starts.
		if (!isDrag) {
			InitDecore ();
		}
		mainCamera = Camera.main;
		
	}
	
	// Update is called once per frame
	void Update () {
		if (isDrag) {
			sp.sortingLayerName = "Canvas";

			sp.sortingOrder = 52;
			if (isCan) {
				
				sp.color = Color.white;
			} else {
				sp.color = Color.red;
			}
			
			
		} else {
			sp.color = Color.white;
			sp.sortingLayerName = "Unit";
			sp.sortingOrder = 2;
		}
		
	}
	public void InitDecore(){
		para = PlayerPrefs.GetString(gameObject.name+"para");
		priceSell = PlayerPrefs.GetInt(gameObject.name + "sell");
		nameSell = PlayerPrefs.GetString(gameObject.name + "namesell");
		string[] dic = para.Trim().Split('@');
		// Needs seven '@' fields; a missing key leaves position, Index and xoay unchanged.
		if (dic.Length > 1) {
			
			timeComplete = int.Parse (dic [0]);
			stage = int.Parse (dic[1]);
			
			transform.position = new Vector3 (float.Parse (dic [2]), float.Parse (dic [3]), float.Parse (dic [4]));
			currentPos = transform.position;
			Index = int.Parse (dic [5]);

			xoay = int.Parse (dic [6]);

		}
		// Any nonzero xoay counts as flipped and turns the sprite 180° around Y.
		if(xoay == 0){
			sp.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, 0));
		}
		else{
			sp.transform.localRotation = Quaternion.Euler (new Vector3 (0, 180, 0));
		}



	}
	
	
	public void OnMouseDown(){
		if (GameController.gs == GameController.GameStage.playing) {

			GameController.gc.DontShowCQ ();  
			GameController.gc.DontShowTable ();
			if (GameController.moveObj == true) {
				
				if (GameController.TargetMove == null) {
					GameController.TargetMove = gameObject;	
				}
			}
		}
	}   
	public void OnMouseUp(){
		// Unlike pens, the drop and the tap menus here are not gated on GameStage.playing.
		if (isDrag) {

			// Re-enables the child collider that OnMouseDrag switched off, then keeps the spot if
			// isCan is set and otherwise returns to currentPos.
			gameObject.transform.GetChild (0).GetComponent<PolygonCollider2D>().enabled = true;
			if (isCan) {
				isCan = false;
				currentPos = gameObject.transform.position;
			} else {
				gameObject.transform.position = currentPos;
			}
			GameController.TargetMove = null;
			isDrag = false;
		} else {
			GameController.TargetMove = null;
            // The sale button opens left of the decoration and the rotate button to its right.
            GameController.gc.ShowCQ(GameController.gc.btnSale, gameObject, -1, 0);
            GameController.gc.ShowCQ(GameController.gc.btnXoay, gameObject, 1, 0.3f);
            GameController.gc.btnSale.GetComponent<SaleController>().Check(sp, priceSell,nameSell);

		}
	}

	public void OnMouseDrag(){
		if (GameController.gs == GameController.GameStage.playing) {
			if (GameController.moveObj == true) {
				if (GameController.TargetMove == gameObject) {
					if (gameObject.transform.GetChild (0).GetComponent<PolygonCollider2D>().enabled == true) {
						gameObject.transform.GetChild (0).GetComponent<PolygonCollider2D>().enabled = false;
					}
					isDrag = true;
					Vector2 dicGridPos = mainCamera.ScreenToWorldPoint (Input.mousePosition);
					int dx, dy;
					// Rounds to the nearest grid cell, half away from zero. For a mouse at (-1,
					// -0.3): dx is (int)(-0.2-0.5)=0 and dy is (int)(-0.8-0.5)=-1, so the
					// decoration lands at (-1, -0.5, -0.01).
					if ((dicGridPos.x / 2f - dicGridPos.y) > 0) {
						dx = (int)(((dicGridPos.x / 2f - dicGridPos.y) + 0.5f));
					} else {
						dx = (int)(((dicGridPos.x / 2f - dicGridPos.y) - 0.5f));
					}
					if ((dicGridPos.x / 2f + dicGridPos.y) > 0) {
						dy = (int)(((dicGridPos.x / 2f + dicGridPos.y) + 0.5f));
					} else {
						dy = (int)(((dicGridPos.x / 2f + dicGridPos.y) - 0.5f));
					}
					float dicWPS_X = 2 * dx + 2 * dy;
					float dicWPS_Y = dy - dx;
					transform.position = new Vector3 (dicWPS_X / 2, dicWPS_Y / 2, dicWPS_Y * 0.01f);
					TouchManager.instance.UpdateCamWhenDragObj (transform.position);
					
				}
			}
		}

	}	
		

	public void OnApplicationQuit()
	{
		// The field order must match InitDecore's indices, with xoay last.
		string dic = timeComplete + "@" +stage +"@"+ currentPos.x + "@" + currentPos.y + "@" + currentPos.z + "@" + Index +"@"+xoay;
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
