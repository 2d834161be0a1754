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
        static void Tap(string name) => Assert.True(Host.Game.Tap(name), "nothing to tap named " + name);

        static void OpenMainMenu()
        {
            BootToMenu();
            Tap("FlagBritish");
        }

        static string Row(int i) => Object.FindObjectOfType<LeaderboardUI>().Field(i).GetComponentsInChildren<TextMesh>().First(t => t.name == "name_txt").text;

        [Fact]
        public void ReportedScoresAppearOnTheBoardPagesTurnAndLastWeekIsKept()
        {
            OpenMainMenu();
            GPSManager.instance.SetLeaderboard(GPSManager.LeaderboardType.OneWay, 4321);
            GPSManager.instance.ResetCache();
            GPSManager.instance.ShowLeaderboards(GPSManager.LeaderboardType.OneWay);
            Run(1f);
            Assert.Equal("PLAYER - 4,321", Row(0));
            Assert.Equal("NONE", Row(1));

            // Forward paging goes through every board, the time board included.
            Tap("NextLeaderboard");
            Tap("NextLeaderboard");
            Assert.Equal(0, Host.Build.Get<int>(GPSManager.instance, "currenLeaderboardIndex"));
            Tap("PreviousLeaderboard");
            Assert.Equal(2, Host.Build.Get<int>(GPSManager.instance, "currenLeaderboardIndex"));

            // When the week has rolled over, last week shows what this week's board held.
            GPSManager.instance.ShowLeaderboards(GPSManager.LeaderboardType.OneWay);
            Run(1f);
            GPSManager.instance.SaveLeaderboards();
            PlayerPrefs.SetString("timeToReset", System.DateTime.Now.AddDays(-1).ToString());
            Tap("LastWeek");
            Assert.Equal("PLAYER - 4,321", Row(0));
            NoExceptions();
        }

        [Fact]
        public void AchievementsAreReportedAndOfflineSignInShowsTheReconnectPopup()
        {
            OpenMainMenu();
            GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed101);
            Assert.Contains("ACHIEVEMENT_ID_SPEED_101", PlayGamesPlatform.Instance.achievements);

            GPSManager.instance.LogOut();
            Application.internetReachability = NetworkReachability.NotReachable;
            GPSManager.instance.LogIn();
            Assert.False(GPSManager.instance.IsLoggedIn());
            Assert.StartsWith("PLEASE CHECK YOUR CONNECTION", Menu.popupOneButton.text.text);
        }
    }
}
