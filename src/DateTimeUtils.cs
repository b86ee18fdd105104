/*
 * Formats a duration in minutes as short day/hour/minute/second text, saves a DateTime to
 * PlayerPrefs as '@'-separated fields, and turns such a field string back into the minutes left
 * until that moment, through one lazily created shared instance.
 */
using System;
using UnityEngine;

public class DateTimeUtils
{
    private static DateTimeUtils instance;
    # region INIT
    public DateTimeUtils()
    {

    }

    public static DateTimeUtils GetInstance()
    {
        if (instance == null)
            instance = new DateTimeUtils();
        return instance;
    }
    # endregion
    public String GetStringDateTime(float duration)
    {
        TimeSpan timeSpan = TimeSpan.FromMinutes(duration);

        string dateText = string.Empty;
        string hourText = string.Empty;
        string minitText = string.Empty;
        string secText = string.Empty;

        int seconds = timeSpan.Seconds;
        int minutes = timeSpan.Minutes;
        int hours = timeSpan.Hours;
        int days = timeSpan.Days;
        // Days replace hours, and a zero minute part is dropped, so 1500 minutes gives "1d 0s".
        if (days > 0)
        {
            dateText = days + "d ";
        }
        else if (hours > 0)
        {
            hourText = hours + "h ";
        }
        minitText = minutes + "m ";
        secText = (seconds) + "s";
        if (minutes == 0)
        {
            minitText = string.Empty;
        }
        string result = dateText + hourText + minitText + secText;
        return result;
    }

    public void PutDateTime(DateTime dateInput, string key)
    {
        // Fields are year, month, day, hour, minute, second, in the order GetDurationMinute reads
        // them.
        string dateValue = dateInput.Year + "@" + dateInput.Month + "@" + dateInput.Day + "@" + dateInput.Hour + "@" + dateInput.Minute + "@" + dateInput.Second;
        PlayerPrefs.SetString(key, dateValue);
        PlayerPrefs.Save();
    }

    public float GetDurationMinute(String key)
    {
        if (key.Trim().Length > 3)
        {
            // The argument itself is parsed, so callers pass the stored field string rather than
            // its PlayerPrefs key.
            String[] array = key.Split('@');
            if (array.Length > 0)
            {
                foreach (String element in array)
                {
                    // Parsing happens at the first field longer than one character.
                    if (element.Length > 1)
                    {
                        DateTime dateSave = new DateTime(int.Parse(array[0]), int.Parse(array[1]), int.Parse(array[2]), int.Parse(array[3]), int.Parse(array[4]), int.Parse(array[5]));
                        // A future saved moment gives positive minutes and a past one gives
                        // negative minutes.
                        TimeSpan subDate = dateSave - DateTime.Now;
                        double minute = subDate.TotalMinutes;
                        return (float)minute;
                    }
                }
            }
        }
        return 0;
    }
}
