/*
 * Offers 10 diamonds per watched ad and counts views in PlayerPrefs under "numberviewads"; from
 * three views on, OnEnable hides the ad button.
 */
using UnityEngine;
using UnityEngine.UI;

public class MailBoxGUI : MonoBehaviour
{
	public GameObject btnViewAds;
	public Text warning;
	// Use this for initialization
	void Start () {
		
	}
	
	public void OnEnable () {
		// Rechecked on each enable, so a view counted by ShowAd applies when the panel reopens.
		if (PlayerPrefs.GetInt("numberviewads") < 3) {
			btnViewAds.SetActive (true);
			warning.text = "click advertising to get 10 diamonds";
		} else if (PlayerPrefs.GetInt("numberviewads") >= 3) {
			warning.text = "Ad expired this day";
			btnViewAds.SetActive (false);
		}
	}

	public void ShowAd() {
		if (this.gameObject.activeSelf) {
			PlayerPrefs.SetInt ("diamond",PlayerPrefs.GetInt ("diamond")+10) ;
			AdsController.Instance.HideBanner ();
			AdsController.Instance.ShowFull ();
			PlayerPrefs.SetInt ("numberviewads", PlayerPrefs.GetInt ("numberviewads") + 1);
			if (PlayerPrefs.GetInt ("numberviewads") < 3) {
				// Records a time 30 minutes ahead under "mailbox", skipped once the count reaches
				// 3.
				DateTimeUtils.GetInstance ().PutDateTime (System.DateTime.Now.AddMinutes (30), "mailbox");
			}
			this.gameObject.SetActive (false);
		}
	}

	public void Close() {
		this.gameObject.SetActive (false);
	}
}
