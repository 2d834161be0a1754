/*
 * Static store of game-wide state: scene and play mode choices, driving constants, session flags,
 * and the PlayerPrefs key names. Its helpers read and write saved scores, statistics, counters, ad
 * flags, fuel, camera mode and language. Fuel lives in PlayerPrefs, while its maximum and refill
 * time come from TSVManager by the capacity level. SetFuel clamps to that maximum and updates the
 * fuel timer on MenuController in the scene with build index 1, or on GameInterface elsewhere.
 * Saved values are read from PlayerPrefs on each access rather than cached.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public static class Global
{
	public enum SceneType
	{
		suburbs,
		desert,
		snow,
        night_city
	}
    
	public static AsyncOperation loadingOperation;

	public enum PlayModeType
	{
		one_line,
		two_line,
		time_challenge,
        free_mode,
        daily_race
	}
    /// <summary>
    /// Scale from metres to scene units, used by GetUnitySpeed.
    /// </summary>
    public const float meter = 1.33f;

    public const float maxSpeed = 250f;
    public const float maxSteer = 50f;
    public const float maxBrake = 500f;
    public static PlayModeType playModeType;
	public static SceneType sceneType;

	public static int dailyReward = 200;

	public static bool tempTurn = false;

	public static bool garageFirst = false;
	public static bool shopFirst = false;
	public static bool shopGasFirst = false;
	public static bool StageSelectFirst = false;

	public static bool noAds = false;

	//can show ad in current session (timer result finished)
	public static bool showInGameAd = false;
	public static bool canShowRater = true;

	//turns true after first initial loading of the MenuScene
	public static bool loaderDone = false;
	public static bool isStoryMode = false;
	public static bool menuTutorialRunning = false;

	public static string sceneToLoad = string.Empty;
	public static TimeSpan lockTime = new TimeSpan(12, 0, 0);

	/// <summary>
	/// Fuel assumed when no fuel value has been saved yet.
	/// </summary>
	public static int defaultFuel = 15;

    public static event Action eGasSet;

	/// <summary>
	/// Each constant is the key under which a value is stored; changing a string orphans data
	/// already saved under the old key.
	/// </summary>
	public static class PlayerPrefsName
	{
		public const string musicValue = "musicValue";
		public const string soundValue = "soundValue";

		public const string steering = "steering";
		public const string acceleration = "acceleration";

		public const string graphics = "graphics";//current graphics level
		public const string car = "car"; //current car
		public const string noAds = "noAds";

		public const string doubleMoney = "doubleMoney"; //check if 2x money is bought
		public const string doubleMoneyNoAds = "doubleMoneyNoAds";

		//current wheels and buttons
		public const string tires = "tires";
		public const string horn = "horn";
		public const string lights = "lights";

		//highscores
		public const string scoreOneWay = "scoreOneWay";
		public const string scoreTwoWay = "scoreTwoWay";
		public const string scoreTime = "scoreTime";
		public const string scoreFreeRide = "scoreFreeRide";

		//statistics
		public const string distanceTravelled = "distanceTravelled";
		public const string maxSpeed = "maxSpeed";
		public const string nearMisses = "nearMisses";
		public const string crashesTotal = "crashesTotal";

		//Reset time
		public const string lockTime = "lockTime";

		//traffic
		public const string traffic = "traffic";

		//menu options
		public const string rated = "rated";
		public const string twitter = "twitter";
		public const string lastActivity = "lastActivity";
		public const string gpsLogin = "gpsLogin";

		//how many times player dies
		public const string deadCount = "deadCount";
		public const string deadHintShowed = "deadHintShowed";

		//first time visible tutorial
		public const string tutorialPopup = "tutorialPopup";

		//tutorial for every control type in one line and two line
		public const string tutorialNormalTilt = "tutorialNormalTilt";
		public const string tutorialNormalButtons = "tutorialNormalButtons";
		public const string tutorialNormalSwipe = "tutorialNormalSwipe";

		public const string tutorialAutoTilt = "tutorialAutoTilt";
		public const string tutorialAutoButtons = "tutorialAutoButtons";
		public const string tutorialAutoSwipe = "tutorialAutoSwipe";

		//count number of daily quests done
		public const string dailyComboCount = "dailyComboCount";
		//daily reward counter
		public const string dailyRewardCount = "dailyRewardCount";
		//check if date has changed - reset daily quest done
		public const string dailyLastDate = "dailyLastDate";
		public const string dailyCar = "dailyCar";

		public const string timeOffest = "timeOffset";

		public const string favouriteCarIndex = "favouriteCarIndex";
		public const string favouriteCar = "favouriteCar";

		public const string currentWeek = "currentWeek";
		public const string lastWeek = "lastWeek";
		public const string scoresUpdateDate = "scoresUpdateDate";

	    public const string resetTime = "timeToReset";

	    public const string sessionsCount = "sessionsCount";
	    public const string racesPlayed = "racesPlayed";

		public const string shownPackId = "shownPackId";
		public const string packHideDate = "packHideDate";
		public const string lastPackId = "lastPackId";

		public const string firstINAP = "firstINAP";
		public const string firstPurchaseAfterINAP = "firstPurchaseAfterINAP";
		public const string firstPurchase = "firstPurchase";

		public const string storyProgress = "storyProgress";

		public const string stage = "stage";

		public const string fxEnabled = "fxEnabled";

		public const string fuel = "fuel";
		public const string fuelCapacity = "fuelCapacity";
		public const string lastRefillTime = "lastRefillTime";

		public const string adSlider = "adSlider";

		public const string unlimitedGas = "unlimitedGas";

		public const string timeToRefill = "timeToRefill";

		public const string camFPPorTPP = "camFPPorTPP";

		public const string currentLanguage = "currentLanguage";
	}

	public static float GetUnitySpeed(float speed)
	{
		// 0.278 is close to 1/3.6, and a speed of 100 gives 100 * 1.33 * 0.278 = 36.97.
		return speed * meter * 0.278f;
	}

	/// <summary>
	/// Stores current time as last activity if it is later than the saved one
	/// </summary>
	public static void SetLastActivity()
	{
		var lastActivityText = PlayerPrefs.GetString(PlayerPrefsName.lastActivity, string.Empty);
		if (lastActivityText != string.Empty)
		{
			DateTime lastActivity;
			// An unparseable value leaves lastActivity at DateTime.MinValue, so the current time
			// overwrites it.
			DateTime.TryParse(lastActivityText, out lastActivity);
			// The saved time only moves forward: if the device clock is now earlier than the saved
			// time, the saved value stays.
			if (DateTime.Now > lastActivity)
			{
				// ToString uses the current culture, which is also the culture TryParse reads
				// with.
				PlayerPrefs.SetString(PlayerPrefsName.lastActivity, DateTime.Now.ToString());
			}
		}
		else
		{
			PlayerPrefs.SetString(PlayerPrefsName.lastActivity, DateTime.Now.ToString());
		}
	}

	public static string FavouriteCarName
	{
		get
		{
			var carIndex = PlayerPrefs.GetInt(PlayerPrefsName.favouriteCarIndex, -1);

			// -1 is the unset default; any other value indexes CarsData directly.
			return carIndex == -1 ? "None" : CarsData.instance.cars[carIndex].displayName;
		}
	}

	/// <summary>
	/// Saves record if its new record
	/// </summary>
	/// <param name="key"></param>
	/// <param name="score"></param>
	public static void UpdateScore(string key, int score)
	{
		// Keeps the maximum: with 120 saved, a score of 90 changes nothing. A missing key counts
		// as 0, so scores of 0 or less are never written.
		if (PlayerPrefs.GetInt(key, 0) < score)
		{
			PlayerPrefs.SetInt(key, score);
		}
	}

	public static void UpdateScore(string key, float score)
	{
		if (PlayerPrefs.GetFloat(key, 0) < score)
		{
			PlayerPrefs.SetFloat(key, score);
		}
	}

	public static void AddToScore(string key, int score)
	{
		// Adds onto the saved value, treating a missing key as 0.
		var value = PlayerPrefs.GetInt(key, 0);
		PlayerPrefs.SetInt(key, value + score);
	}

	public static void AddToScore(string key, float score)
	{
		var value = PlayerPrefs.GetFloat(key, 0);
		PlayerPrefs.SetFloat(key, value + score);
	}

    /// <summary>
    /// How many games has been played
    /// </summary>
	public static int RacesPlayed
    {
        get { return PlayerPrefs.GetInt(PlayerPrefsName.racesPlayed, 0); }
    }

    /// <summary>
    /// Increase races played count
    /// </summary>
    public static void IncreaseRacesPlayed()
    {
        PlayerPrefs.SetInt(PlayerPrefsName.racesPlayed, RacesPlayed + 1);

        // Also bumps ShowResultsOrVideo's gameplay counter.
        ShowResultsOrVideo.s_GameplayCounter++;
    }

    public static int SessionsCount
    {
        get { return PlayerPrefs.GetInt(PlayerPrefsName.sessionsCount, 0); }
    }

    /// <summary>
    /// Increase sessions count
    /// </summary>
    public static void IncreaseSessionCount()
    {
        // Read-modify-write through SessionsCount, starting from 0.
        PlayerPrefs.SetInt(PlayerPrefsName.sessionsCount, SessionsCount + 1);
    }

    /// <summary>
    /// Simple check if noAds is setted
    /// </summary>
    public static bool CanShowAds
	{
		get
		{

			// Ads show only while neither the no-ads nor the double-money-no-ads purchase flag is
			// set; missing keys read as 0.
			return PlayerPrefs.GetInt(PlayerPrefsName.noAds, 0) == 0 &&
				PlayerPrefs.GetInt(PlayerPrefsName.doubleMoneyNoAds) == 0;

		}
	}

    /// <summary>
    /// Determines if current rewards for app update is granted
    /// </summary>
    public static bool IsUpdateRewarded
    {
        // Uses a literal key that is not listed in PlayerPrefsName.
        get { return PlayerPrefs.GetInt("updateRewarded", 0) == 1; }
    }

    /// <summary>
    /// Marks rewards for app update as granted
    /// </summary>
    public static void SetRewardsGranted()
    {
        PlayerPrefs.SetInt("updateRewarded", 1);
    }

    public static void SetFuelTest()
    {
        // Writes defaultFuel directly, bypassing SetFuel's clamping and timer updates.
        PlayerPrefs.SetInt(PlayerPrefsName.fuel, defaultFuel);
    }

    public static bool IsFuel
    {
        get
        {
            return PlayerPrefs.GetInt(PlayerPrefsName.fuel, defaultFuel) != 0;
        }
    }

    public static bool IsEnoughFuel
    {
        get
        {
            // Subtraction and comparison bind before ||, which binds before ?:, so this is true
            // when fuel covers the current stage's gas cost or fuel is unlimited. For example, 3
            // fuel against a cost of 5 gives -2, which is false unless fuel is unlimited.
            return PlayerPrefs.GetInt(PlayerPrefsName.fuel, defaultFuel) -
                    TSVManager.instance.GasCost(StageController.s_currentStageID) >= 0 || isUnlimited ? true : false;
        }
    }

	public static bool isUnlimited
	{
		get
		{
			// Any stored value of 1 or more counts as unlimited.
			return PlayerPrefs.GetInt (Global.PlayerPrefsName.unlimitedGas, 0) >= 1 ? true : false;
		}
	}

    public static int CurrentFuel
    {
        get
        {
            return PlayerPrefs.GetInt(Global.PlayerPrefsName.fuel, defaultFuel);
        }
    }

    public static void SetFuel(int fuelToSet)
    {
        // Unlimited fuel ignores every change, including refills.
        if (isUnlimited) return;
        // Reaching or passing the maximum stores exactly the maximum: 13 + 5 with a maximum of 15
        // saves 15.
        if (CurrentFuel + fuelToSet >= MaxGasSize)
        {
            PlayerPrefs.SetInt(Global.PlayerPrefsName.fuel, MaxGasSize);
            // With the tank full, the notification with id 1 is withdrawn and the fuel timer
            // stops.
            Notifications.RemoveNotification(1);
            // In the scene with build index 1, MenuController handles the timer; in any other
            // scene, GameInterface does.
            if (SceneManager.GetActiveScene().buildIndex == 1)
            {
	            MenuController.instance.TimerSlideOut();
                MenuController.instance.TimerStop();
            }
            else
            {
                GameInterface.instance.GasTimerStop();
            }
        }
        else
        {
            // Negative amounts from RemoveFuel take this branch: 15 fuel with a cost of 3 saves
            // 12, and in the build index 1 scene the timer slides in.
            PlayerPrefs.SetInt(Global.PlayerPrefsName.fuel, CurrentFuel + fuelToSet);
            if (SceneManager.GetActiveScene().buildIndex == 1)
            {
                MenuController.instance.TimerSlideIn();
            }
        }
    }

    public static void SetFuelToFull()
    {
        // Adding a whole tank always lands in SetFuel's clamping branch when current fuel is not
        // negative.
        SetFuel(MaxGasSize);
    }

    public static int TimeToRefill
    {
		get 
		{
			// The default refill time comes from TSVManager for the current capacity level; a
			// saved timeToRefill value overrides it.
			var defaultTime = TSVManager.instance.GasTimeRegen(PlayerPrefs.GetInt(Global.PlayerPrefsName.fuelCapacity, 0));
			return PlayerPrefs.GetInt(Global.PlayerPrefsName.timeToRefill, defaultTime); 
		}
		set
		{
			PlayerPrefs.SetInt(Global.PlayerPrefsName.timeToRefill, value);
		}
    }

    public static int FuelCapacity
    {
        get
        {
            return PlayerPrefs.GetInt(Global.PlayerPrefsName.fuelCapacity, 0);
        }
        set
        {
            PlayerPrefs.SetInt(Global.PlayerPrefsName.fuelCapacity, value);
            // Changing capacity also fills the tank to the new maximum.
            SetFuelToFull();
        }
    }

    public static int MaxGasSize
    {
        get 
        {
            // Recomputed on every access from TSVManager and the saved capacity level, which is 0
            // when none is saved.
            return TSVManager.instance.GasMaxCount(PlayerPrefs.GetInt(PlayerPrefsName.fuelCapacity, 0));
        }
    }

    public static void RemoveFuel(int fuelCost)
    {
        // Fuel is spent only when the configuration enables it.
        if (ConfigurationManager.Instance.configuration.fuelAvailable)
        {
            SetFuel(fuelCost * -1);
        }
    }

    public static int ShowAdSliderGasOrHard
    {
        // Raw integer stored under adSlider; a missing key reads as 0.
        get { return PlayerPrefs.GetInt(Global.PlayerPrefsName.adSlider); }
        set { PlayerPrefs.SetInt(Global.PlayerPrefsName.adSlider, value); }
    }

	//defaultCameraFpp in config.json for Android and in plist for iOS
	//TPP = 0
	//FPP = 1
	private static bool GetFPP()
	{
		//returns fuction for the current value of camFPPorTPP taken from PlayerPrefs
		var value = PlayerPrefs.GetInt (PlayerPrefsName.camFPPorTPP, 0);
		// A missing key reads as 0, so new players get the configured default.
		switch(value)
		{
			case -1:
				return false;
			//default value defined in Config.json or plist
			case 0:
				return ConfigurationManager.Instance.configuration.defaultCameraFpp;
			//case for MenuButton (change camera settings)
			case 1:
				return true;
			//if something goes wrong, just set false
			default:
				return false;
		}
	}

	//property defining true if it is FPP setting for game
	public static bool isFPP
	{
		get 
		{
			return GetFPP ();
		}
	}

	public static float GetScreenRatio()
	{
		// Width over height as a float: 1920 x 1080 gives 1.78, and portrait screens give less
		// than 1.
		return (float)Screen.width / Screen.height;
	}

    public static bool isNotShowingAdsRewardPopup { get; set; }

	public static int GetLanguage
	{
		// Defaults to language index 1 when nothing is saved.
		get { return PlayerPrefs.GetInt(Global.PlayerPrefsName.currentLanguage, 1); }
		set { PlayerPrefs.SetInt(Global.PlayerPrefsName.currentLanguage, value); }
	}
}
