/*
 * Drives the daily race button. A lock time saved in PlayerPrefs blocks replay until the next
 * midnight, and while the lock is ahead, a coroutine shows the remaining time. Once it passes, or
 * if none is stored, the button text invites play. PlayDailyQuest starts a daily race only while
 * it is available, saving the new lock first, and pausing the app schedules a reminder
 * notification.
 */
using System;
using System.Collections;
using UnityEngine;
using MIVEFEN.Localization;

public class DailyQuest : MonoBehaviour
{
    [SerializeField]
    private GameObject _Panel;
    public TextMesh DailyCountdown;

    private DateTime _LockTime;

    private string _LockTimeText;

    private DateTime _Today;

    private bool _IsDailyAvailable;

    // Use this for initialization
    private void OnEnable()
    {
        // This runs on each enable, since deactivating the object stops the countdown coroutine.
        _IsDailyAvailable = false;
        CheckDailyQuest();
    }

    /// <summary>
    /// Checks current state of the daily quest and stores time of the current lock
    /// </summary>
    private void CheckDailyQuest()
    {
        // The panel stays hidden until at least one race has been played.
        _Panel.SetActive(Global.RacesPlayed > 0);

        _LockTimeText = PlayerPrefs.GetString(Global.PlayerPrefsName.lockTime);
        if (string.IsNullOrEmpty(_LockTimeText))
        {
            EnableDailyQuest();

            return;
        }
        // The lock is stored and parsed in the invariant culture, whatever the device's.
        _LockTime = DateTime.Parse(_LockTimeText, System.Globalization.CultureInfo.InvariantCulture);

        StartCoroutine(Countdown());
    }

    private void SetNotification()
    {
        string message = LocalizationManager.GetText("notification_daily");
        DateTime date = _LockTime;
        if (date > (DateTime.Now.Date.AddHours(21)) || date < (DateTime.Now.Date.AddDays(1).AddHours(9)))
            date = DateTime.Now.Date.AddDays(1).AddHours(9);

        Notifications.CreateNotification(date, message, 4);
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            SetNotification();
        }
        else
        {
            Notifications.RemoveNotification(0);
        }


    }

    private IEnumerator Countdown()
    {
        while (true)
        {
            // Days are not shown, because SetLock puts the lock at most a day ahead, at the next
            // midnight.
            TimeSpan span = _LockTime - DateTime.Now;
             
            if (span <= TimeSpan.Zero)
            {
                EnableDailyQuest();
                yield break;
            }

            yield return new WaitForEndOfFrame();

            // The text is set after the zero check, so it never displays a negative span.
            DailyCountdown.text = string.Format("{0:00}:{1:00}:{2:00}", span.Hours, span.Minutes, span.Seconds);

            yield return new WaitForSeconds(.3f);
        }
    }

    /// <summary>
    /// Enables daily quest button
    /// </summary>
    private void EnableDailyQuest()
    {
        _IsDailyAvailable = true;

        DailyCountdown.text = LocalizationManager.GetText("button_daily_quest_play");
    }

    /// <summary>
    /// Starts daily quest
    /// </summary>
    private void PlayDailyQuest()
    {
        if(!_IsDailyAvailable)
        {
            return;
        }

        // Locking before starting the game keeps a second tap from starting another daily race.
        SetLock();

        Global.playModeType = Global.PlayModeType.daily_race;
        Global.isStoryMode = false;
        MenuController.instance.StartGame();
    }

    /// <summary>
    /// Set lock on the daily quest
    /// </summary>
    private void SetLock()
    {
        _Today = DateTime.Today;

        _IsDailyAvailable = false;

        // Today's midnight plus 24 hours: playing at 15:20 locks until 00:00 the next day, so the
        // countdown starts at 08:40:00.
        _LockTime = new DateTime(_Today.Year, _Today.Month, _Today.Day, 0, 0, 0).Add(new TimeSpan(24, 0, 0));

        PlayerPrefs.SetString(Global.PlayerPrefsName.lockTime, _LockTime.ToString(System.Globalization.CultureInfo.InvariantCulture));

        PlayerPrefs.Save();
    }
}
