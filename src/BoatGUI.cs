/*
 * Shows how many small, normal and big boats the player holds, and spends one to start a trip for
 * the object in MyObject. Counts are kept in PlayerPrefs under each boat name, and OnEnable
 * refreshes them on every opening.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class BoatGUI : DisplayCanvas
{
    float time;
    public List<Text> numbers;

    void CheckText()
    {
        numbers[0].text = PlayerPrefs.GetInt("boatsmall").ToString();
        numbers[1].text = PlayerPrefs.GetInt("boatnormal").ToString();
        numbers[2].text = PlayerPrefs.GetInt("boatbig").ToString();
    }
    void OnEnable()
    {
        CheckText();
    }
    public void SelectBoat(string name)
    {
        SoundController.PlaySound(soundGame.btnclick);
        // Trip length in minutes is 300, 600 or 1200 by boat size; an unmatched name keeps the
        // previous value.
        switch (name)
        {
            case "boatsmall":
                time = 300f;
                break;
            case "boatnormal":
                time = 600f;
                break;
            case "boatbig":
                time = 1200f;
                break;
                
        }
        // At least one boat is needed: it is assigned to the fishing object, the trip's end time
        // is saved under MyObject's name, and one boat leaves both the count and the barn.
        if (PlayerPrefs.GetInt(name) > 0)
        {
            MyObject.GetComponent<FishingController>().nameBoat = name;
            DateTimeUtils.GetInstance().PutDateTime(DateTime.Now.AddMinutes(time), MyObject.name);
            PlayerPrefs.SetInt(name, PlayerPrefs.GetInt(name) - 1);
            GameController.currentBarn--;
            GameController.gc.Inititemflydown(gameObject, name, 1, 1, 0, 1.5f);
            gameObject.SetActive(false);
        }
        else
        {
            GameController.gc.DisplayWarningText("Not Enough",gameObject,0,0);
        }
    }
}
