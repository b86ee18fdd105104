using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The timer pop-up shown over a growing or producing object: the time left on its timer (saved
/// under the object's name) and the finishProgress button, which ends it at once for one diamond
/// for each started 10 minutes left.
/// </summary>
public class TimeBar : DisplayCanvas
{
    public Text timeText;

    float TimeLeft()
    {
        return DateTimeUtils.GetInstance().GetDurationMinute(PlayerPrefs.GetString(MyObject.name));
    }

    void Update()
    {
        timeText.text = DateTimeUtils.GetInstance().GetStringDateTime(Mathf.Max(TimeLeft(), 0));
    }

    public void FinishProgress()
    {
        SoundController.PlaySound(soundGame.btnclick);
        int price = Mathf.CeilToInt(Mathf.Max(TimeLeft(), 0) / 10f);
        if (PlayerPrefs.GetInt("diamond") >= price)
        {
            PlayerPrefs.SetInt("diamond", PlayerPrefs.GetInt("diamond") - price);
            if (PlayerPrefs.GetInt("level") >= 25)
            {
                PlayerPrefs.SetInt("diamondspend", PlayerPrefs.GetInt("diamondspend") + price);
            }
            DateTimeUtils.GetInstance().PutDateTime(DateTime.Now, MyObject.name);
            // The hand that NextTut shows on this button stops coming back once it has been used.
            if (MyObject.GetComponent<Field>() != null)
            {
                PlayerPrefs.SetInt("finishprogressField", 1);
            }
            else if (MyObject.GetComponent<PetController>() != null)
            {
                PlayerPrefs.SetInt("finishprogressPet", 1);
            }
            else if (MyObject.GetComponent<FactoryController>() != null)
            {
                PlayerPrefs.SetInt("finishprogressProduct", 1);
            }
            GameController.gc.DontShowCQ();
        }
        else
        {
            GameController.gc.DisplayWarningText("Not Enough Diamond", gameObject, 0, 0);
        }
    }
}
