/*
 * Shows the three items an upgrade needs, each as held/needed. When every count reaches the need,
 * it spends them and adds 25 to the store's or barn's total. ShowMe sets k and names, which
 * KeyNumber and UpgradeBtn read, so it must run before the button is used. Each upgrade raises the
 * need by one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Upgrade screen for the store (k == 1: nail, screw and plank) or the barn (screwdriver, wood and
/// tape): numberupgradestore or numberupgradebarn of each raises the capacity by 25.
/// </summary>
public class UpgradeStore : MonoBehaviour
{
    public List<Image> images;
    public List<Text> numbers;
    int k;
    string[] names;

    string KeyNumber()
    {
        // Any k other than 1 means the barn.
        return k == 1 ? "numberupgradestore" : "numberupgradebarn";
    }

    public void ShowMe(int k)
    {
        this.k = k;
        names = k == 1 ? new string[] { "nail", "screw", "plank" } : new string[] { "screwdriver", "wood", "tape" };
        gameObject.SetActive(true);
        for (int i = 0; i < names.Length; i++)
        {
            images[i].sprite = Resources.Load<Sprite>("Image/AllItem/" + names[i]);
            numbers[i].text = PlayerPrefs.GetInt(names[i]) + "/" + PlayerPrefs.GetInt(KeyNumber());
            numbers[i].color = PlayerPrefs.GetInt(names[i]) < PlayerPrefs.GetInt(KeyNumber()) ? Color.red : Color.white;
        }
    }

    public void UpgradeBtn()
    {
        SoundController.PlaySound(soundGame.btnclick);
        int need = PlayerPrefs.GetInt(KeyNumber());
        foreach (string n in names)
        {
            // Every item is checked before any is spent, so a shortfall changes no count.
            if (PlayerPrefs.GetInt(n) < need)
            {
                GameController.gc.DisplayWarningText("Not Enough " + n, gameObject, 0, 0);
                return;
            }
        }
        foreach (string n in names)
        {
            PlayerPrefs.SetInt(n, PlayerPrefs.GetInt(n) - need);
            // This runs once per item, so with need 2 currentBarn falls by 6.
            GameController.currentBarn -= need;
        }
        string total = k == 1 ? "totalStore" : "totalBarn";
        PlayerPrefs.SetInt(total, PlayerPrefs.GetInt(total) + 25);
        PlayerPrefs.SetInt(KeyNumber(), need + 1);
        gameObject.SetActive(false);
    }

    public void Close()
    {
        SoundController.PlaySound(soundGame.btnclick);
        gameObject.SetActive(false);
    }
}
