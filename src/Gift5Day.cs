/*
 * Pays the daily reward for the saved currentDay as soon as the panel is enabled, then marks the
 * days up to it as claimed and the rest as pending. Items go straight into their PlayerPrefs
 * counts and the barn total, and a time 1440 minutes ahead is saved under daygift.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class Gift5Day : MonoBehaviour
{
    public Text dayText;
    public List<GameObject> Days;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    void OnEnable()
    {
        dayText.text = "DAY "+ PlayerPrefs.GetInt("currentDay");
        // The reward is granted in OnEnable itself, so it is paid each time the panel is enabled;
        // any day outside 1 to 5 pays nothing.
        switch (PlayerPrefs.GetInt("currentDay"))
        {
            // Gold grows over the days: 1, 200, 300, 400, then 100 diamonds instead of gold on day
            // 5.
            case 1:
                PlayerPrefs.SetInt("nail", PlayerPrefs.GetInt("nail") + 2);
                PlayerPrefs.SetInt("screw", PlayerPrefs.GetInt("screw") + 2);
                PlayerPrefs.SetInt("plank", PlayerPrefs.GetInt("plank") + 2);
                PlayerPrefs.SetInt("gold", PlayerPrefs.GetInt("gold") + 1);
                // Days 1, 3 and 5 add 6 (2+2+2) to the barn count, days 2 and 4 add 3.
                GameController.currentBarn += 6;
                break;
            case 2:
                PlayerPrefs.SetInt("screwdriver", PlayerPrefs.GetInt("screwdriver") + 1);
                PlayerPrefs.SetInt("wood", PlayerPrefs.GetInt("wood") + 1);
                PlayerPrefs.SetInt("tape", PlayerPrefs.GetInt("tape") + 1);
                PlayerPrefs.SetInt("gold", PlayerPrefs.GetInt("gold") + 200);
                GameController.currentBarn += 3;
                break;
            case 3:
                PlayerPrefs.SetInt("nail", PlayerPrefs.GetInt("nail") + 2);
                PlayerPrefs.SetInt("screw", PlayerPrefs.GetInt("screw") + 2);
                PlayerPrefs.SetInt("plank", PlayerPrefs.GetInt("plank") + 2);
                PlayerPrefs.SetInt("gold", PlayerPrefs.GetInt("gold") + 300);
                GameController.currentBarn += 6;
                break;
            case 4:
                PlayerPrefs.SetInt("screwdriver", PlayerPrefs.GetInt("screwdriver") + 1);
                PlayerPrefs.SetInt("wood", PlayerPrefs.GetInt("wood") + 1);
                PlayerPrefs.SetInt("tape", PlayerPrefs.GetInt("tape") + 1);
                PlayerPrefs.SetInt("gold", PlayerPrefs.GetInt("gold") + 400);
                GameController.currentBarn += 3;
                break;
            case 5:
                PlayerPrefs.SetInt("nail", PlayerPrefs.GetInt("nail") + 2);
                PlayerPrefs.SetInt("screw", PlayerPrefs.GetInt("screw") + 2);
                PlayerPrefs.SetInt("plank", PlayerPrefs.GetInt("plank") + 2);
                PlayerPrefs.SetInt("diamond", PlayerPrefs.GetInt("diamond") + 100);
                GameController.currentBarn += 6;
                break;
        }

        // Entries before currentDay get full color and their child 1 shown; day 3 lights the first
        // three entries.
        for (int i = 0;i<PlayerPrefs.GetInt("currentDay");i++)
        {
            Days[i].GetComponent<Image>().color = new Color(1, 1, 1, 255);
            Days[i].transform.GetChild(1).gameObject.SetActive(true);
        }
        // Later entries are dimmed to 0.3 grey with child 1 hidden, so reopening on an earlier day
        // also resets them.
        for (int i = PlayerPrefs.GetInt("currentDay");i<Days.Count;i++)
        {
            Days[i].GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f, 255);
            Days[i].transform.GetChild(1).gameObject.SetActive(false);
        }
        // 1440 minutes is 24 hours from now.
        DateTimeUtils.GetInstance().PutDateTime(DateTime.Now.AddMinutes(1440), "daygift");
    }
    public void Close()
    {
        SoundController.PlaySound(soundGame.btnclick);
        gameObject.SetActive(false);
    }
}
