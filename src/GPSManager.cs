using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Globalization;
using GooglePlayGames;
using MIVEFEN.MoPubLib;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

public class GPSManager : MonoBehaviour
{
	// =================================================================
	// enums
	// =================================================================

	public enum LeaderboardType
	{
		OneWay = 1,
		TwoWay = 0,
		Time = 2,
		Current = 3
	}

	public enum AchievmentType
	{
		Speed101,
		Speed120,
		Speed166,
		Speed185,
		Speed205,
		Overtakes5,
		Overtakes20,
		Overtakes40,
		Overtakes60,
		Points10,
		Points25,
		Points55,
		Points80,
		Points150,
		Points250,
		Points500,
		Points1000,
		Overtakes15Speed130,
		Overtakes35Speed130,
		Overtakes10Speed170,
		Overtakes25Speed170,
		Overtakes5Speed205,
		Overtakes30Speed205
	}


	// =================================================================
	// other data structures
	// =================================================================

	public class UserScore
	{
		private string _ID;
		private string _Name;
		private int _Rank;
		private int _Score;

		public UserScore()
		{
			_ID = string.Empty;
			_Rank = 0;
			_Score = 0;
			_Name = string.Empty;
		}

		public UserScore(string id, int rank, int score)
		{
			_ID = id;
			_Rank = rank;
			_Score = score;
			_Name = string.Empty;
		}

		public UserScore(string id, string name, int rank, int score)
		{
			_ID = id;
			_Rank = rank;
			_Score = score;
			_Name = name;
		}

		public string Name
		{
			get { return _Name; }
			set{ _Name = value; }
		}
		public string ID
		{
			get{ return _ID; }
		}

		public int Score
		{
			get{ return _Score; }
		}

		public int Rank
		{
			get{ return _Rank; }
		}
	}


	// =================================================================
	// private variables
	// =================================================================

	private int playerRank = -1;
	private List<UserScore> usersScores = new List<UserScore>();
	private int currentLeaderboardIndex = 0;
	public static GPSManager instance;
	public static string token;

	/// <summary>
	/// currentScores[0] list of users two way,
	/// currentScores[1] list of users one way,
	/// currentScores[2] list user best time.
	/// 
	/// Each slot in currentScores contains the entire list retrieved in this format: {ID};{NAME};{RANK};{SCORE}_.
	/// </summary>
	private string[] currentScores = {string.Empty,string.Empty,string.Empty};
	private bool _IsCurrentWeekShown = true;
	private bool _IsUpdatingLeaderboard = false;

	[SerializeField]private float _TimeOut = 15;


	// =================================================================
	// OnApplicationQuit
	// =================================================================

	void OnApplicationQuit()
	{
		SaveLeaderboards();
	}

	public void ResetCache()
	{
		SaveLeaderboards();

		for (int i = 0; i < currentScores.Length; i++)
		{
			currentScores[i] = string.Empty;
		}
	}

	// =================================================================
	// Leaderboards and achievments
	// =================================================================

	public void OpenLeaderboards(LeaderboardType leaderboardType = LeaderboardType.Current)
	{
		if (!IsLoggedIn())
		{
			return;
		}

		// Only one leaderboard load runs at a time. The flag is cleared when the rows are filled,
		// or by LeaderboardTimeout.
		if (_IsUpdatingLeaderboard)
		{
			return;
		}
		else
		{
			_IsUpdatingLeaderboard = true;
		}

		// If it's current get current leaderboard
		if (leaderboardType == LeaderboardType.Current)
		{			
			// Current resolves to the page last viewed. Because OneWay is 1, TwoWay is 0 and Time
			// is 2, the enum value doubles as the index into currentScores and the page number.
			leaderboardType = (LeaderboardType)currentLeaderboardIndex;
		}

		string leaderboardID = GetLeaderboardID(leaderboardType);
		currentLeaderboardIndex = (int)leaderboardType;

		/// <summary>
		/// Load the top scores of platform
		/// </summary>
		LeaderboardUI.instance.SelectPage(currentLeaderboardIndex);

		// A cached page string is shown instead of a network request. This holds until ResetCache
		// empties the cache.
		if (!string.IsNullOrEmpty(currentScores[currentLeaderboardIndex]))
		{
			RetrieveLeaderboard(currentScores[currentLeaderboardIndex]);
			return;
		}		

		// Started only for network loads. It is cancelled in LoadUsers once the rows are filled.
		Invoke("LeaderboardTimeout", _TimeOut);
		usersScores.Clear();
		// The first request fetches the weekly top 9 public scores. Everything after it runs in
		// this callback, and the callback returns early on invalid data. In that case
		// _IsUpdatingLeaderboard is only cleared by LeaderboardTimeout after _TimeOut seconds, 15
		// by default.
		PlayGamesPlatform.Instance.LoadScores(leaderboardID, LeaderboardStart.TopScores, 9, LeaderboardCollection.Public, LeaderboardTimeSpan.Weekly , delegate(LeaderboardScoreData data) {
			
			// If we don't have a valid data point stop the function
			if(data.Valid == false) return;
			
			playerRank = data.PlayerScore.rank;
			
			// Load the scores into the list
			foreach (IScore a in data.Scores)
			{
				usersScores.Add(new UserScore(a.userID , a.rank , (int)a.value));
			}

			// When the total user rank if higher than our thresholds load the area around the user
			// to display the ranks of the users who are close to them
			if (playerRank > 7)
			{				
				PlayGamesPlatform.Instance.LoadScores(leaderboardID, LeaderboardStart.PlayerCentered, 6, LeaderboardCollection.Public, LeaderboardTimeSpan.Weekly , delegate(LeaderboardScoreData userArea) {
					
					// If the list is validated
					if(userArea.Valid == false) return;

					foreach (IScore a in userArea.Scores.Reverse())
					{
						// Inserting at index 3 in reverse order puts the player-centred block in
						// slots 3 onward, in ascending rank. Top entries from slot 3 are pushed
						// past slot 8, so with 9 top scores and 6 nearby ones the table shows
						// ranks 1-3 and then the player's area.
						usersScores.Insert(3 , new UserScore(a.userID , a.rank , (int)a.value));
					}
					// Load the extra scores users
					LoadUsers();
				});
			} 
			else 
			{
				// Load the scores users
				LoadUsers();
			}
		});
	}

	/// <summary>
	/// Loads the users in the list in the leadearboard.
	/// </summary>
	private void LoadUsers()
	{
		if (usersScores.Count == 0)
		{
			for (int i = 0; i < 9; i++)
			{
				StartCoroutine(UpdateField(i,"None",0,0));
			}

			LeaderboardUI.instance.ShowContainer( true);
			_IsUpdatingLeaderboard = false;
			CancelInvoke("LeaderboardTimeout");
			return;
		}

		string[] userIDs = new string[usersScores.Count];
		
		for (int i = 0; i < usersScores.Count; i++)
		{
			userIDs[i] = usersScores[i].ID;
		}


		Social.LoadUsers(userIDs, delegate(IUserProfile[] users) {

			// No matter how many usersScores we downloaded, we only display 9 slots in the leaderboard
			int total = usersScores.Count;

			if (total > 9) total = 9;

			for (int i = 0; i < total; i++)
			{
				// A score whose profile did not load keeps its row, with no name and no avatar.
				IUserProfile user = users.FirstOrDefault( u => u.id == usersScores[i].ID );
				if (user != null) usersScores[i].Name = user.userName;
				StartCoroutine(UpdateField(i,usersScores[i].Name,usersScores[i].Score,usersScores[i].Rank));
				if (user != null) StartCoroutine(WaitForAvatar(user, i));
			}

			// Empty rows start after the rows filled above.
			if (total < 9)
			{
				for (int i = total; i < 9; i++)
				{
					StartCoroutine(UpdateField(i,"None",0,0));
				}
			}

			LeaderboardUI.instance.ShowContainer( true);
			_IsUpdatingLeaderboard = false;
			CancelInvoke("LeaderboardTimeout");
			SaveUserScores();
		});
	}

	private void LeaderboardTimeout()
	{
		_IsUpdatingLeaderboard = false;
		LeaderboardUI.instance.ShowTimeout();
	}

	/// <summary>
	/// Saves the user scores in cache to not have to retreive it every time.
	/// </summary>
	void SaveUserScores()
	{
		// The structure of the helper is: {ID};{NAME};{RANK};{SCORE}_, with the name escaped
		string builder = string.Empty;		

		int total = usersScores.Count;

		// Only the 9 rows shown are cached, matching the display limit in LoadUsers.
		if (total > 9) total = 9;

		for (int i = 0; i < total; i++)
		{
			UserScore user = usersScores[i];
			builder += string.Format("{0};{1};{2};{3}_" , user.ID , Uri.EscapeDataString(user.Name).Replace("_", "%5F") , user.Rank , user.Score);
		}

		currentScores[currentLeaderboardIndex] = builder;
	}

	private IEnumerator WaitForAvatar(IUserProfile user , int idx)
	{
		Texture2D avatar = AvatarsCache.Instance.GetAvatar(user.id);

		if (avatar != null)
		{
			LeaderboardUI.instance.AddAvatarToUpdate(idx, user.id, avatar);
			yield break;
		}

		// Waits until the UI exists, the user is signed in and the profile image has arrived. The
		// loop has no time limit; ShowLeaderboards stops it with StopAllCoroutines.
		while(LeaderboardUI.instance == null || !Social.localUser.authenticated || user.image == null)
		{
			yield return null;
		}

		if(user.image != null)
		{
			avatar = user.image;
			LeaderboardUI.instance.AddAvatarToUpdate(idx, user.id, avatar);
		}
	}

	private IEnumerator UpdateField(int index , string userName , int score , int rank)
	{
		while(LeaderboardUI.instance == null)	yield return null;
		while(!LeaderboardUI.instance.Field(index).IsInitialized)	yield return null;

		yield return new WaitForEndOfFrame();

		LeaderboardUI.instance.Field(index).UpdateField(userName.ToUpper(), score , rank);

		if (rank == 0)
		{
			LeaderboardUI.instance.Field(index).Select(false);
			LeaderboardUI.instance.Field(index).HideAvatar();
		}
		else
		{
			// The player's own row is found by comparing display names, not IDs.
			LeaderboardUI.instance.Field(index).Select( userName.Equals(Social.Active.localUser.userName) );
		}
	}

	public void OpenAchievments()
	{
		Social.ShowAchievementsUI();
	}	

	/// <summary>
	/// Display the UI of the leaderboards.
	/// </summary>
	public void ShowLeaderboards(LeaderboardType type = LeaderboardType.Current)
	{
		if (!IsLoggedIn())
		{
			LeaderboardUI.instance.ShowReconnect();
			return;
		}

		if (_IsUpdatingLeaderboard)
		{
			return;
		}

		StopAllCoroutines();
		_IsCurrentWeekShown = true;
		LeaderboardUI.instance.ShowContainer(false);
		OpenLeaderboards(type);
	}

	public void NextLeaderboard()
	{
		if (_IsUpdatingLeaderboard)
		{
			return;
		}

		currentLeaderboardIndex++;
		// Forward navigation cycles through indices 0, 1 and 2, the same pages as backward.
		if (currentLeaderboardIndex > 2)
		{
			currentLeaderboardIndex = 0;
		}

		if (_IsCurrentWeekShown)
		{
			ShowLeaderboards(LeaderboardType.Current);
		}
		else
		{
			RetrieveLeaderboards();
		}
	}

	public void PreviousLeaderboard()
	{
		if (_IsUpdatingLeaderboard)
		{
			return;
		}

		currentLeaderboardIndex--;
		if (currentLeaderboardIndex < 0)
		{
			currentLeaderboardIndex = 2;
		}

		if (_IsCurrentWeekShown)
		{
			ShowLeaderboards(LeaderboardType.Current);
		}
		else
		{
			RetrieveLeaderboards();
		}
	}

	/// <summary>
	/// Registers the score of the user into the leaderboard in google play.
	/// </summary>
	public void SetLeaderboard(LeaderboardType type , long value)
	{
		string ID = GetLeaderboardID(type);

		Social.ReportScore(value,ID, delegate(bool success) {

			SaveLeaderboards();
		});
	}

	/// <summary>
	/// Updates the leaderboard to display the previous best of week leaderboard.
	/// </summary>
	public void UpdateBestOfWeek()
	{
		if (!IsLoggedIn())
		{
			return;
		}

		if (_IsUpdatingLeaderboard)
		{
			return;
		}
		_IsCurrentWeekShown = false;
		RetrieveLeaderboards();
	}

	/// <summary>
	/// Retrieves the current leaderboard from the specified string.
	/// </summary>
	private void RetrieveLeaderboard(string scoresPref)
	{
		usersScores.Clear();

		string[] tokens = scoresPref.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);

		foreach (var token in tokens)
		{
			string[] args = token.Split(';');

			// Each record is ID;NAME;RANK;SCORE, the name escaped so that its ';' or '_' stays in it.
			usersScores.Add(new UserScore(args[0], Uri.UnescapeDataString(args[1]), int.Parse(args[2]), int.Parse(args[3])));
		}

		for (int i = 0; i < usersScores.Count; i++)
		{
			StartCoroutine(UpdateField(i , usersScores[i].Name , usersScores[i].Score ,usersScores[i].Rank));
			LeaderboardUI.instance.AddAvatarToUpdate(i,usersScores[i].ID, AvatarsCache.Instance.GetAvatar(usersScores[i].ID));
		}

		// Rows past the parsed entries are filled with "None" and rank 0. UpdateField treats rank
		// 0 as an empty row: it deselects the row and hides the avatar.
		if (usersScores.Count < 9)
		{
			for (int i = usersScores.Count; i < 9; i++)
			{
				StartCoroutine(UpdateField(i,"None",0,0));
			}
		}

		LeaderboardUI.instance.ShowContainer(true);
		_IsUpdatingLeaderboard = false;
	}

	public void RetrieveLeaderboards(LeaderboardType type = LeaderboardType.Current)
	{
		if (type == LeaderboardType.Current)
		{			
			type = (LeaderboardType)currentLeaderboardIndex;
		}

		currentLeaderboardIndex = (int)type;

		string LAST_LEAD_TIME_RESET = "timeToReset";
		
		// The reset time is stored and read back in the invariant culture, whatever the device's.
		DateTime timeReset = DateTime.Parse(PlayerPrefs.GetString(LAST_LEAD_TIME_RESET, DateTime.MinValue.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
		
		// Save last leaderboard
		if (timeReset > DateTime.MinValue && DateTime.Now > timeReset)
		{
			for (int i = 0; i < 3; i++)
			{
				PlayerPrefs.SetString("lastWeek"+i , PlayerPrefs.GetString("currentWeek"+i));
			}
		}
		
		// Retrieve last leaderboards
		string lastLeaderboard = PlayerPrefs.GetString("lastWeek"+currentLeaderboardIndex,string.Empty);
		
		LeaderboardUI.instance.SelectPage(currentLeaderboardIndex);
		
		RetrieveLeaderboard(lastLeaderboard);
	}

	public void SaveLeaderboards()
	{
		string LAST_LEAD_TIME_RESET = "timeToReset";

		DateTime timeReset = DateTime.Parse(PlayerPrefs.GetString(LAST_LEAD_TIME_RESET, DateTime.MinValue.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
		
		// Save last leaderboard
		if (timeReset > DateTime.MinValue && DateTime.Now > timeReset)
		{
			for (int i = 0; i < 3; i++)
			{
				PlayerPrefs.SetString("lastWeek"+i , PlayerPrefs.GetString("currentWeek"+i));
			}
		}
		
		// Empty slots are skipped so that a page never loaded this session does not overwrite the
		// stored current-week data.
		for (int i = 0; i < 3; i++)
		{
			if (!string.IsNullOrEmpty(currentScores[i]))			
			{
				PlayerPrefs.SetString("currentWeek"+i , currentScores[i]);
			}
		}

		// The next rollover moment is pushed forward on every save, to now plus TimeManager's
		// TimeToReset.
		PlayerPrefs.SetString(LAST_LEAD_TIME_RESET , DateTime.Now.Add( TimeManager.instance.TimeToReset ).ToString(CultureInfo.InvariantCulture));
	}

	public void SetAchevment(AchievmentType type)
	{
		string id = string.Empty;
		
		switch (type)
		{
		case AchievmentType.Speed101:
			id = "ACHIEVEMENT_ID_SPEED_101";
			break;
			
		case AchievmentType.Speed120:
			id = "ACHIEVEMENT_ID_SPEED_120";
			break;
			
		case AchievmentType.Speed166:
			id = "ACHIEVEMENT_ID_SPEED_166";
			break;
			
		case AchievmentType.Speed185:
			id = "ACHIEVEMENT_ID_SPEED_185";
			break;
			
		case AchievmentType.Speed205:
			id = "ACHIEVEMENT_ID_SPEED_205";
			break;
			
		case AchievmentType.Overtakes5:
			id = "ACHIEVEMENT_ID_OVERTAKES_5";
			break;
			
		case AchievmentType.Overtakes20:
			id = "ACHIEVEMENT_ID_OVERTAKES_20";
			break;
			
		case AchievmentType.Overtakes40:
			id = "ACHIEVEMENT_ID_OVERTAKES_40";
			break;
			
		case AchievmentType.Overtakes60:
			id = "ACHIEVEMENT_ID_OVERTAKES_60";
			break;
			
		case AchievmentType.Points10:
			id = "ACHIEVEMENT_ID_POINTS_10";
			break;
			
		case AchievmentType.Points25:
			id = "ACHIEVEMENT_ID_POINTS_25";
			break;
			
		case AchievmentType.Points55:
			id = "ACHIEVEMENT_ID_POINTS_55";
			break;
			
		case AchievmentType.Points80:
			id = "ACHIEVEMENT_ID_POINTS_80";
			break;
			
		case AchievmentType.Points150:
			id = "ACHIEVEMENT_ID_POINTS_150";
			break;
			
		case AchievmentType.Points250:
			id = "ACHIEVEMENT_ID_POINTS_250";
			break;
			
		case AchievmentType.Points500:
			id = "ACHIEVEMENT_ID_POINTS_500";
			break;
			
		case AchievmentType.Points1000:
			id = "ACHIEVEMENT_ID_POINTS_1000";
			break;
		case AchievmentType.Overtakes15Speed130:
			id = "ACHIEVEMENT_ID_OVERTAKES_15_SPEED_130";
			break;
		case AchievmentType.Overtakes35Speed130:
			id = "ACHIEVEMENT_ID_OVERTAKES_35_SPEED_130";
			break;
		case AchievmentType.Overtakes10Speed170:
			id = "ACHIEVEMENT_ID_OVERTAKES_10_SPEED_170";
			break;
		case AchievmentType.Overtakes25Speed170:
			id = "ACHIEVEMENT_ID_OVERTAKES_25_SPEED_170";
			break;
		case AchievmentType.Overtakes5Speed205:
			id = "ACHIEVEMENT_ID_OVERTAKES_5_SPEED_205";
			break;
		case AchievmentType.Overtakes30Speed205:
			id = "ACHIEVEMENT_ID_OVERTAKES_30_SPEED_205";
			break;
		}
		
		// Reporting 100 unlocks the achievement in full. An enum value with no case here is
		// reported with an empty ID.
		Social.ReportProgress(id , 100f , null);
	}
	
	/// <summary>
	/// Sings up the user in play services, if the parameter is true it also updates the leaderboard.
	/// </summary>
	public void LogIn(bool refreshLeaderboard = false)
	{
		// Without a connection, a popup is shown and sign-in is not attempted.
		if (!AdManager.IsConnected())
		{
			string message = "PLEASE CHECK YOUR CONNECTION \nAND SIGN IN TO GAME SERVICES";
			
			if (MenuController.instance != null)
			{
				MenuController.instance.ShowOneButtonPopup(message, "BACK", () =>
				{
					MenuController.instance.CloseOneButtonPopup();
					LeaderboardUI.instance.ShowReconnect();
				});
			}
			
			return;
		}

		// First time connection
		if (!Social.localUser.authenticated)
		{
			Social.localUser.Authenticate(delegate(bool success) {

				if (success)
				{
					if (refreshLeaderboard)
					{		
						LeaderboardUI.instance.ShowContainer(false);
						OpenLeaderboards(LeaderboardType.Current);

					}
				}
				else
				{
					if (LeaderboardUI.instance != null)
					{
						LeaderboardUI.instance.ShowReconnect();
					}
				}
			});
		}
	}

    public void LogOut()
    {
        PlayGamesPlatform.Instance.SignOut();
    }

	/// <summary>
	/// Determines whether this instance is logged in.
	/// </summary>
	public bool IsLoggedIn()
	{
		return Social.localUser.authenticated;
	}

	/// <summary>
	/// Determines whether this instance is viewing the current week.
	/// </summary>
	public bool IsCurrentWeekActive
	{
		get
		{
			return _IsCurrentWeekShown;
		}
	}
	
	void Awake()
	{
		// Singleton pattern
		instance = this;
		DontDestroyOnLoad(gameObject);

		// Sets Google Play Games as the Social platform that the Social calls in this class use.
		PlayGamesPlatform.Activate();
	}
	
	// Use this for initialization
	void Start ()
	{
		LogIn(false);
	}

	/// <summary>
	/// Gets the leaderboard ID.
	/// </summary>
	/// <returns>The leaderboard ID.</returns>
	/// <param name="type">Type.</param>
	string  GetLeaderboardID(LeaderboardType type)
	{
		// Any type other than Time or OneWay, including Current, maps to the two-way board.
		if (type == LeaderboardType.Time)
			return "LEADERBOARD_ID_BEST_TIME";
		else if (type == LeaderboardType.OneWay)
			return "LEADERBOARD_ID_BEST_ONE_WAY";
		else
			return "LEADERBOARD_ID_BEST_TWO_WAY";
	}

	string  GetLeaderboardID(int index)
	{
		return GetLeaderboardID((LeaderboardType)index);
	}
}
