/*
 * Appends per-race text to a daily log file under Application.persistentDataPath through a single
 * instance that survives scene loads. StartRace records the start time that Log stamps into each
 * entry header and that RaceDuration measures against.
 */
using UnityEngine;
using System;
using System.IO;

public class Logger : MonoBehaviour
{

    private static Logger s_Instance;

    /// <summary>
    /// Incremented before each write, so the first entry reads Race ID 1 and every later Log call,
    /// even within one race, gets the next number.
    /// </summary>
    private int _RaceID = 0;
    private DateTime _RaceStart;
    private string filePath;

    // Use this for initialization
    void Awake()
    {
        // The first Logger to wake becomes the instance; later ones are destroyed.
        if (s_Instance == null)
            s_Instance = this;
        else if (s_Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
    }

    public void StartRace()
    {
        _RaceStart = DateTime.Now;
    }

    public void Log(string text)
    {
        if (Instance == null)
            return;

        // The file is named by the local date in yyyy-MM-dd form plus .txt, so each day's entries
        // go to their own file.
        filePath = Application.persistentDataPath + "/" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt";

        // The header holds the counter, Global.playModeType and the start time in the long time
        // format "T", and ends with a newline; the appended text has no separator added after it.
        text = string.Format("Race ID {0} [{1}] [{2}]\n", ++_RaceID, Global.playModeType.ToString(), _RaceStart.ToString("T")) + text;

        if (File.Exists(filePath))
            File.AppendAllText(filePath, text);
        else
            File.WriteAllText(filePath, text);
    }

	public static Logger Instance
    {
        get
        {
            return s_Instance;
        }
    }

    public TimeSpan RaceDuration
    {
        get
        {
            // Before any StartRace the field holds DateTime.MinValue, so the property returns zero
            // instead of the time since year 1.
            if (_RaceStart == DateTime.MinValue)
                return default(TimeSpan);

            return DateTime.Now - _RaceStart;
        }
    }
}
