/*
 * Boots the game to its main menu and drives the leaderboards, achievements, sign-in, rate prompt,
 * profile pane and follow-link reward through taps, time steps and saved data, checking what the
 * player would see. Each test starts from a fresh game through the TestGame helpers. Restart keeps
 * the saved data but puts static fields back to their first values, so counters such as
 * SessionInfo.GameCounter have to be set again after each restart.
 */
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    public class ServicesTests
    {
        static MenuController Menu => MenuController.instance;


        /// <summary>
        /// Text of the child TextMesh named "name_txt" in row i of the open leaderboard. First
        /// throws if no such child exists, so a missing row fails the test here.
        /// </summary>
        static string Row(int i) => Object.FindObjectOfType<LeaderboardUI>().Field(i).GetComponentsInChildren<TextMesh>().First(t => t.name == "name_txt").text;

        [Fact]
        public void ReportedScoresAppearOnTheBoardPagesTurnAndLastWeekIsKept()
        {
            OpenMainMenu();
            // A name with the cache's separators in it.
            Social.localUser.GetType().GetProperty("userName").SetValue(Social.localUser, "Ann_B;C");
            GPSManager.instance.SetLeaderboard(GPSManager.LeaderboardType.OneWay, 4321);
            GPSManager.instance.ResetCache();
            GPSManager.instance.ShowLeaderboards(GPSManager.LeaderboardType.OneWay);
            Run(1f);
            // The name is shown in upper case with the separators kept, and 4321 is shown with a
            // thousands separator as "4,321".
            Assert.Equal("ANN_B;C - 4,321", Row(0));
            // Only one score was reported, so the second row shows the empty marker.
            Assert.Equal("NONE", Row(1));

            // Forward paging goes through every board, the time board included.
            Tap("NextLeaderboard");
            Tap("NextLeaderboard");
            Assert.Equal(0, Host.Build.Get<int>(GPSManager.instance, "currentLeaderboardIndex"));
            Tap("PreviousLeaderboard");
            // Stepping back from index 0 lands on 2, so the index wraps both ways over boards 0 to
            // 2.
            Assert.Equal(2, Host.Build.Get<int>(GPSManager.instance, "currentLeaderboardIndex"));

            // When the week has rolled over, last week shows what this week's board held; this week's
            // comes from the cache.
            GPSManager.instance.ShowLeaderboards(GPSManager.LeaderboardType.OneWay);
            Run(1f);
            Assert.Equal("ANN_B;C - 4,321", Row(0));
            // The current board is saved before the reset time is moved into the past, so there is
            // something to show as last week.
            GPSManager.instance.SaveLeaderboards();
            // A reset time one day ago, written in the invariant culture's format, makes the week
            // count as rolled over.
            PlayerPrefs.SetString("timeToReset", System.DateTime.Now.AddDays(-1).ToString(System.Globalization.CultureInfo.InvariantCulture));
            Tap("LastWeek");
            Assert.Equal("ANN_B;C - 4,321", Row(0));

            // On a later start, the day's bonus taken, the board shows its rows, not its loader.
            Restart();
            Tap("buttons0");
            Restart();
            Run(1f);
            // The board's row container is active, rather than its loading view.
            Assert.True(Host.Build.Get<GameObject>(Object.FindObjectOfType<LeaderboardUI>(), "_Container").activeSelf);

            // The garage opened while the board slides back in takes it off the screen.
            Tap("Options");
            Host.Game.Back();
            Tap("Garage");
            Run(1f);
            // Tap returns false when nothing named NextLeaderboard can be tapped, meaning the
            // board has gone from the screen.
            Assert.False(Host.Game.Tap("NextLeaderboard"));
            NoExceptions();
        }

        [Fact]
        public void AchievementsAreReportedAndOfflineSignInShowsTheReconnectPopup()
        {
            OpenMainMenu();
            // The achievement's id is expected to reach the Play Games platform's list of
            // achievements.
            GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed101);
            Assert.Contains("ACHIEVEMENT_ID_SPEED_101", PlayGamesPlatform.Instance.achievements);

            GPSManager.instance.LogOut();
            // Sign-in is tried with the network cut off, and it must fail with the connection
            // popup.
            Application.internetReachability = NetworkReachability.NotReachable;
            GPSManager.instance.LogIn();
            Assert.False(GPSManager.instance.IsLoggedIn());
            Assert.StartsWith("PLEASE CHECK YOUR CONNECTION", Menu.popupOneButton.text.text);

            // The popup leaves the board on its reconnect view; back online, that signs in again.
            Tap("OneButtonOk");
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Tap("Reconnect");
            Assert.True(GPSManager.instance.IsLoggedIn());
        }

        [Fact]
        public void RaterShowsWhenTheTriggerAndCountersAllowAndKeepsTheAnswer()
        {
            OpenMainMenu();
            Assert.False(RaterManager.instance.TryShowing());

            // The trigger "3,5" asks for the third session and five games.
            Restart(() => PlayerPrefs.SetInt(Global.PlayerPrefsName.sessionsCount, 2));
            SessionInfo.GameCounter = 5;
            var window = RaterManager.instance.raterWindow;
            Assert.True(RaterManager.instance.TryShowing());
            Assert.True(window.activeSelf);

            Tap("RateHigh");
            // Gives the window time to close before its state is checked.
            Run(1.5f);
            Assert.False(window.activeSelf);
            Assert.Equal("THANK YOU FOR YOUR FEEDBACK", Menu.popupOneButton.text.text);
            Assert.Equal("rated", PlayerPrefs.GetString("rater_answer"));
            // Once the player has answered "rated", the prompt is not offered again by itself.
            Assert.False(RaterManager.instance.TryShowing());

            // The main menu's Rate button, once the daily bonus held back by the rater is claimed,
            // opens the window whenever the player asks.
            Tap("OneButtonOk");
            Tap("buttons0");
            Tap("Rate");
            Assert.True(window.activeSelf);
            NoExceptions();
        }

        [Fact]
        public void RaterLaterWaitsForTheNextSessionAndOfflineShowsNothing()
        {
            OpenMainMenu();
            Restart(() => PlayerPrefs.SetInt(Global.PlayerPrefsName.sessionsCount, 2));
            SessionInfo.GameCounter = 5;
            // The prompt is shown here so that RateLater can be tapped on it.
            RaterManager.instance.TryShowing();
            Tap("RateLater");
            // After "later" the prompt stays hidden for the rest of this session.
            Assert.False(RaterManager.instance.TryShowing());

            Restart();
            // The restart put the static counter back to its first value, so five games are set
            // again.
            SessionInfo.GameCounter = 5;
            Application.internetReachability = NetworkReachability.NotReachable;
            Assert.False(RaterManager.instance.TryShowing());
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Assert.True(RaterManager.instance.TryShowing());
        }

        [Fact]
        public void PlayerProfileShowsTheNameAndSavedStats()
        {
            OpenMainMenu();
            PlayerPrefs.SetInt("scoreOneWay", 777);
            PlayerPrefs.SetInt("crashesTotal", 3);
            PlayerPrefs.SetInt(Global.PlayerPrefsName.favouriteCarIndex, 1);
            Tap("Profile");
            var profile = Menu.panePlayerProfile.GetComponent<PlayerProfile>();
            Assert.True(profile.gameObject.activeSelf);
            Assert.Equal("Player", Host.Build.Get<TextMesh>(profile, "_Nickname").text);
            Assert.Equal("777", Host.Build.Get<TextMesh>(profile, "_OneWayScore").text);
            Assert.Equal("3", Host.Build.Get<TextMesh>(profile, "_TotalCrashes").text);
            // A saved favourite car index of 1 is expected to be shown as "MUSTANG".
            Assert.Equal("MUSTANG", Host.Build.Get<TextMesh>(profile, "_FavouriteCar").text);

            Host.Game.Back();
            Assert.False(profile.gameObject.activeSelf);
            NoExceptions();
        }

        [Fact]
        public void FollowLinkPaysOnReturnOnceAndHidesTheButton()
        {
            OpenMainMenu();
            Tap("Twitter");
            Assert.StartsWith("https://twitter.com/", Application.lastOpenedURL);
            // Going to the background after the link was opened pays the reward, here 1000 soft
            // currency.
            Host.Game.Background();
            Assert.Equal(1000, ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft));
            Tap("OneButtonOk");
            Assert.Null(Host.Game.Find("Twitter"));
            Host.Game.Background();
            // A second trip to the background pays nothing more; the balance stays at 1000.
            Assert.Equal(1000, ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft));

            Restart();
            Tap("buttons0");
            Assert.True(Menu.paneMainMenu.activeSelf);
            // The hidden button stays hidden on a later session, once the daily bonus is taken.
            Assert.Null(Host.Game.Find("Twitter"));
        }
    }
}
