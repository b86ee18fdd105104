/*
 * A tappable gift box. During play, a tap picks a random item from nameRandom into s. While
 * MotherBox.count is under 100, it adds one to that item's PlayerPrefs count right away, sends the
 * item flying and hides the box. From 100 on, the pick is only shown in boxGUI, and the box's
 * ShowAd, FuncBtn or Exit later settles that same s. Every settling path clears the parent
 * MotherBox's haveOneBox and findPos flags and sets isCantSpawnBox.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class Box : MonoBehaviour {

	public string[] nameRandom = new string[]{"screw","screwdriver","plank","wood","tape","shovel","tnt","boom","saw","axe","nail"};
	public Sprite dong;
	public Sprite mo;
	public SpriteRenderer sp1;
	public GameObject MyMother;
	private string s = string.Empty;

	public void OnMouseUp ()
	{
		
		if (GameController.gs == GameController.GameStage.playing && !GameController.moveObj) {
			sp1.sprite = mo;
			
			// MotherBox.count does not change inside this branch, so exactly one of the two ifs
			// runs per tap.
			if (MotherBox.count < 100) {
				s = nameRandom [Random.Range (0, nameRandom.Length)];
				// PlayerPrefs.GetInt returns 0 for a missing key, so the first time an item is
				// picked its count is stored as 1.
				PlayerPrefs.SetInt (s, PlayerPrefs.GetInt (s) + 1);
				
				GameController.currentBarn++;
				MyMother.GetComponent<MotherBox> ().haveOneBox = false;
				MyMother.GetComponent<MotherBox> ().isCantSpawnBox = true;
				MyMother.GetComponent<MotherBox> ().findPos = false;
				Sprite sp = Resources.Load<Sprite> ("Image/AllItem/" + s);
				GameController.gc.InitItemFly (gameObject, sp, 1, 1);
				// The box stays visible for 0.5 s before False deactivates it; the parent
				// MotherBox object is left active on this path.
				StartCoroutine (False ());
				print (s);
			}
			if (MotherBox.count >= 100) {
				GameController.gc.boxGUI.SetActive (true);
				// Nothing is granted here; s must stay set until ShowAd or FuncBtn credits it, so
				// one of those has to follow this tap.
				s = nameRandom [Random.Range (0, nameRandom.Length)];
				GameController.gc.boxGUI.GetComponent<BoxGUI> ().sp.sprite = Resources.Load<Sprite> ("Image/AllItem/" + s);
				print (s);
			}
			
			
		}


	}

	void OnEnable(){
		// Each re-enable puts back the dong sprite that a tap swapped for mo.
		sp1.sprite = dong;
	}
	IEnumerator False(){
		yield return new WaitForSeconds (0.5f);
			gameObject.SetActive (false);
	}
	public void ShowAd(){
		// Credits the item only while boxGUI is open, that is, after a tap at count 100 or more.
		if (GameController.gc.boxGUI.activeSelf) {
			AdsController.Instance.HideBanner ();
			AdsController.Instance.ShowFull ();
			PlayerPrefs.SetInt (s, PlayerPrefs.GetInt (s) + 1);
			
			
			
			GameController.currentBarn++;
			MyMother.GetComponent<MotherBox> ().haveOneBox = false;
			MyMother.GetComponent<MotherBox> ().isCantSpawnBox = true;
			MyMother.GetComponent<MotherBox> ().findPos = false;
			MyMother.SetActive (false);
			
			
			// Unlike the under-100 path, this path raises MotherBox.count, saves it under giftbox
			// and deactivates the parent object.
			MotherBox.count++;
			PlayerPrefs.SetInt ("giftbox",MotherBox.count);
			GameController.gc.boxGUI.SetActive (false);
		}
		
	}
	public void FuncBtn(){
		// Needs at least 6 diamonds: with 10 the item is granted and 4 remain, while with 5 only
		// the warning appears over boxGUI.
		if(PlayerPrefs.GetInt("diamond")>=6){
			GameController.gc.boxGUI.SetActive (false);
			PlayerPrefs.SetInt (s, PlayerPrefs.GetInt (s) + 1);		
			
			GameController.currentBarn++;
			MyMother.GetComponent<MotherBox> ().haveOneBox = false;
			MyMother.GetComponent<MotherBox> ().isCantSpawnBox = true;
			MyMother.GetComponent<MotherBox> ().findPos = false;
			MyMother.SetActive (false);
			
			MotherBox.count++;
			PlayerPrefs.SetInt ("giftbox",MotherBox.count);
			PlayerPrefs.SetInt("diamond",PlayerPrefs.GetInt("diamond")-6);
			// From level 25 on, the 6 diamonds are also added to the diamondspend total.
			if(PlayerPrefs.GetInt("level")>=25)
				PlayerPrefs.SetInt("diamondspend",PlayerPrefs.GetInt("diamondspend")+6);

		}else
		{
				GameController.gc.DisplayWarningText("Not Enough Diamond",GameController.gc.boxGUI,0,0);
		}
	}
	public void Exit(){
		// Drops the pending pick without crediting it or counting the box.
		MyMother.GetComponent<MotherBox> ().haveOneBox = false;
		MyMother.GetComponent<MotherBox> ().isCantSpawnBox = true;
		MyMother.GetComponent<MotherBox> ().findPos = false;
		GameController.gc.boxGUI.SetActive (false);
		gameObject.SetActive (false);
	}

	void OnMouseDown ()
	{
		if (GameController.gs == GameController.GameStage.playing && !GameController.moveObj) {
			
			GameController.gc.DontShowCQ ();  
			GameController.gc.DontShowTable ();
		}
	}
}
