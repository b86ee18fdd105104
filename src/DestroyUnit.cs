/*
 * Each time the object is enabled, it waits `time` seconds and then deactivates the object rather
 * than destroying it.
 */
using UnityEngine;
using System.Collections;
public class DestroyUnit : MonoBehaviour {
	public float time;
	// Use this for initialization
	void Start () {
		
	}
	
	void Update () {
		
	}
	void OnEnable(){
		StartCoroutine(Destroy());
	}
	IEnumerator Destroy(){
	    yield return new WaitForSeconds(time);
	    gameObject.SetActive(false);
	}
}
