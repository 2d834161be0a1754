/*
 * Static front end over GPSAndroid for sign-in, leaderboards, achievements and sharing. Init
 * attaches handlers to the GPSCallback sign-in events once and initializes GPSAndroid, and a
 * successful sign-in is relayed to subscribers through PlayerAuthdEvent. Showing and reporting
 * calls first check IsPlayerAuthenticated, and the report calls turn enum values into string ids
 * through the two dictionaries. The Share overloads fill in the default message and URL.
 */
using UnityEngine;
using System.Collections.Generic;

public static class GameServices {

    /// <summary>
    /// Raised with no arguments from PlayerAuthenticated when GPSCallback signals a successful
    /// sign-in.
    /// </summary>
    public static event System.Action PlayerAuthdEvent;
    /// <summary>
    /// Guards Init so that a second call neither adds duplicate event subscriptions nor initializes
    /// GPSAndroid again.
    /// </summary>
    private static bool initialized = false;
    public static string defaultShareMessage = string.Empty;
    public static string defaultShareUrl = string.Empty;
    
    /// <summary>
    /// Maps each achievement enum value to the string id passed to GPSAndroid.ReportAchiev; an enum
    /// value missing here makes ReportAchiev throw KeyNotFoundException.
    /// </summary>
    private static readonly Dictionary<AchievID, string> achievIDMap = new Dictionary<AchievID, string>{

        { AchievID.NewFace,             "ACHIEVEMENT_ID_NEW_FACE" },
		{ AchievID.ForceOfWill,         "ACHIEVEMENT_ID_FORCE_OF_WILL" },
		{ AchievID.SkilledTeam,         "ACHIEVEMENT_ID_SKILLED_TEAM" },
		{ AchievID.BlackHorse,          "ACHIEVEMENT_ID_BLACK_HORSE" },
		{ AchievID.TWILIGHT,            "ACHIEVEMENT_ID_TWILIGHT" },
		{ AchievID.FootballLegent,      "ACHIEVEMENT_ID_FOOTBALL_LEGEND" },
        { AchievID.FirstBonusBall,      "ACHIEVEMENT_ID_FIRST_BONUS_BALL" },
        { AchievID.ThreeBalls,          "ACHIEVEMENT_ID_THREE_BALLS" },
        { AchievID.UnusualPrecission,   "ACHIEVEMENT_ID_UNUSUAL_PRECISION" },
        { AchievID.WondrousPrecission,  "ACHIEVEMENT_ID_WONDROUS_PRECISION" },
        { AchievID.SoccerSniper,        "ACHIEVEMENT_ID_SOCCER_SNIPER" },
        { AchievID.FirstBonusClock,     "ACHIEVEMENT_ID_FIRST_BONUS_CLOCK" },
        { AchievID.ThreeClocks,         "ACHIEVEMENT_ID_THREE_CLOCKS" },
        { AchievID.QuickBoy,            "ACHIEVEMENT_ID_QUICK_BOY" },
        { AchievID.GoodReflex,          "ACHIEVEMENT_ID_GOOD_REFLEX" },
        { AchievID.PerfestReflex,       "ACHIEVEMENT_ID_PERFECT_REFLEX" },
        { AchievID.QuickAsWind,         "ACHIEVEMENT_ID_QUICK_AS_WIND" },
        { AchievID.QuickAsHurricane,    "ACHIEVEMENT_ID_QUICK_AS_HURRICANE" },
        { AchievID.DominatorOfClock,    "ACHIEVEMENT_ID_DOMINATOR_OF_CLOCK" },
        { AchievID.ImNew,               "ACHIEVEMENT_ID_IM_NEW" },
        { AchievID.SoccerBeginner,      "ACHIEVEMENT_ID_SOCCER_BEGINNER" },
        { AchievID.SoccerTrainee,       "ACHIEVEMENT_ID_SOCCER_TRAINEE" },
        { AchievID.SoccerExpert,        "ACHIEVEMENT_ID_SOCCER_EXPERT" },
        { AchievID.GoodManager,         "ACHIEVEMENT_ID_GOOD_MANAGER" },
        { AchievID.SmartManager,        "ACHIEVEMENT_ID_SMART_MANAGER" },
        { AchievID.PerfectManager,      "ACHIEVEMENT_ID_PERFECT_MANAGER" },
        { AchievID.FacesCollector,      "ACHIEVEMENT_ID_FACES_COLLECTOR" },
        { AchievID.OutfitCollector,     "ACHIEVEMENT_ID_OUTFIT_COLLECTOR" },
    };

    /// <summary>
    /// Only empty_id is mapped, and it maps to an empty string; any other LeaderboardID throws in
    /// ReportScore.
    /// </summary>
    private static readonly Dictionary<LeaderboardID, string> leaderboardIDMap = new Dictionary<LeaderboardID, string>{
        { LeaderboardID.empty_id, string.Empty }
    };

    /// <summary>
    /// Call this before AuthenticatePlayer: the sign-in events are hooked here, so a sign-in
    /// finished earlier would not raise PlayerAuthdEvent.
    /// </summary>
    public static void Init()
	{
		if (!initialized)
		{
			ListenForEvents();
			GPSAndroid.Init();
			initialized = true;
		}
	}
	
	public static void AuthenticatePlayer()
	{
		GPSAndroid.SignIn();
	}
	
	public static bool IsPlayerAuthenticated()
	{
		return GPSAndroid.IsConnected();
	}
	
	public static string PlayerName()
	{
		return GPSAndroid.PlayerName();
	}
	
	public static void LogOut()
    {
        GPSAndroid.SignOut();
    }
	
	/// <summary>
	/// Returns false without opening anything when no player is connected, so the caller can tell
	/// the UI did not appear.
	/// </summary>
	public static bool ShowLeaderboards()
	{
		if (!IsPlayerAuthenticated())
		{
			return false;
		}
		GPSAndroid.ShowLeaderboards();
		return true;
	}
	
	public static bool ShowAchievements()
	{
		if (!IsPlayerAuthenticated())
		{
			return false;
		}
		GPSAndroid.ShowAchievs();
		return true;
	}
	
	/// <summary>
	/// When no player is connected, the report is dropped and nothing is kept for later.
	/// </summary>
	public static void ReportAchiev(AchievID achievID)
	{
		if (IsPlayerAuthenticated())
		{
            string id = achievIDMap[achievID];
            GPSAndroid.ReportAchiev(id);
        }
	}
	
	public static void ReportScore(LeaderboardID leaderboardID, int score)
	{
		if (IsPlayerAuthenticated())
		{
            string id = leaderboardIDMap[leaderboardID];
            // The int score is widened to long unchanged; for example, 1500 is sent as 1500.
            long processedScore = ProcessScore(score);
            GPSAndroid.ReportScore(id, processedScore);
        }
	}
    
    private static long ProcessScore(int preScore)
    {
        return preScore;
    }
	
	/// <summary>
	/// Both shorter overloads end in the two-argument Share and fill the missing parts from
	/// defaultShareMessage and defaultShareUrl.
	/// </summary>
	public static void Share()
	{
		Share(defaultShareMessage, defaultShareUrl);
	}
	
	public static void Share(string initialMessage)
	{
		Share(initialMessage, defaultShareUrl);
	}
	
	public static void Share(string initialMessage, string url)
	{
		GPSAndroid.Share(initialMessage, url);
	}

    private static void ScoreReported (string message){
    }

    private static void ScoreReportFailed (string reason){
    }

    private static void AchievReported (string message){
    }

    private static void AchievReportFailed (string reason){
    }

    private static void PlayerAuthenticated (){
        // The null check avoids a NullReferenceException when nobody has subscribed.
        if (PlayerAuthdEvent != null){
            PlayerAuthdEvent();
        }
    }

    private static void PlayerAuthFailed (string reason){
    }

    private static void ListenForEvents (){
        GPSCallback.SignedInEvent       += PlayerAuthenticated;
        GPSCallback.SignInErrorEvent    += PlayerAuthFailed;
    }
}
