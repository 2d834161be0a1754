using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The weekly leaderboards roll over at midnight UTC between Sunday and Monday; this tells how long
/// is left and keeps the menu's countdown label current.
/// </summary>
public class TimeManager : MonoBehaviour
{
    public static TimeManager instance;
    private TextMesh resetLabel;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public TimeSpan TimeToReset
    {
        get
        {
            DateTime now = DateTime.UtcNow;
            int daysToMonday = ((int)DayOfWeek.Monday - (int)now.DayOfWeek + 7) % 7;
            if (daysToMonday == 0) daysToMonday = 7;
            return now.Date.AddDays(daysToMonday) - now;
        }
    }

    public void UpdateResetTime(TextMesh label)
    {
        resetLabel = label;
        StopCoroutine("RefreshResetTime");
        StartCoroutine("RefreshResetTime");
    }

    IEnumerator RefreshResetTime()
    {
        while (resetLabel != null)
        {
            TimeSpan left = TimeToReset;
            resetLabel.text = string.Format("{0}d {1:00}:{2:00}:{3:00}", left.Days, left.Hours, left.Minutes, left.Seconds);
            yield return new WaitForSeconds(1f);
        }
    }
}
