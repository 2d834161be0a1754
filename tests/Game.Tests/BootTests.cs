/*
 * Each test resets the game with TestGame, moves it on with Run, Host.Game.Back and RunUntilMenu,
 * then checks static singletons, PlayerPrefs and the active scene. A next launch is made by saving
 * PlayerPrefs and resetting with Application.persistentDataPath, so the saved prefs carry over
 * into it.
 */
using System.Linq;
using MIVEFEN.MoPubLib;
using MIVEFEN.Other.Info;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class BootTests
    {
        [Fact]
        public void BootShowsThePrivacyNoticeOnceAndLoadsTheMainMenuWithTheTablesAndCars()
        {
            TestGame.Reset();
            TestGame.Run(1f);
            Assert.NotNull(Object.FindObjectOfType<PrivacyPolicy>());
            Assert.Equal("First", SceneManager.GetActiveScene().name);

            // Back dismisses the privacy notice shown on the first start, which lets the boot go
            // on from the "First" scene to the menu at build index 1.
            Host.Game.Back();
            Host.Game.RunUntilMenu();

            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
            Assert.True(Global.loaderDone);
            Assert.Null(Object.FindObjectOfType<Loader>());
            Assert.False(TouchManager.instance.blockTouch);
            Assert.True(ConfigurationManager.Instance.configuration.fuelAvailable);
            Assert.NotEmpty(PlayerPrefs.GetString(ConfigDownloader.lastConfigurationLabel));
            Assert.True(TSVManager.instance.IsAdManagementReady && TSVManager.instance.IsPackListReady);
            // The per-car save data holds one entry fewer than the car list, and of the first two
            // cars only the first is owned on a new game.
            Assert.Equal(CarsData.instance.cars.Length - 1, CarsData.carsInfo.Length);
            Assert.True(CarsData.carsInfo[0].available);
            Assert.False(CarsData.carsInfo[1].available);
            TestGame.NoExceptions();

            // The notice is not shown on the next start.
            PlayerPrefs.Save();
            TestGame.Reset(Application.persistentDataPath);
            TestGame.Run(1f);
            Assert.Null(Object.FindObjectOfType<PrivacyPolicy>());
        }

        [Fact]
        public void EntryInterstitialShowsOnlyWhenReadyAndTheSessionsReachTheCounter()
        {
            int shown = 0;
            TestGame.Reset();
            // The handler is added again after each reset below, and all three starts share the
            // one counter.
            AdManager.InterstitialShownEvent += () => shown++;
            AdManagerBase<AdManager>.MakeInterstitialReady();
            TestGame.Run(1f);
            Host.Game.Back();
            Host.Game.RunUntilMenu();
            // First start: an interstitial is ready, yet none shows, because the session counter
            // is not reached until the next start.
            Assert.Equal(0, shown);

            // The next start reaches the session counter; with no ad ready nothing is shown.
            PlayerPrefs.Save();
            string data = Application.persistentDataPath;
            TestGame.Reset(data);
            AdManager.InterstitialShownEvent += () => shown++;
            Host.Game.RunUntilMenu();
            Assert.Equal(2, Global.SessionsCount);
            Assert.Equal(0, shown);

            PlayerPrefs.Save();
            TestGame.Reset(data);
            AdManager.InterstitialShownEvent += () => shown++;
            // Third start: an ad is ready and the counter is reached, so exactly one shows across
            // all three starts.
            AdManagerBase<AdManager>.MakeInterstitialReady();
            Host.Game.RunUntilMenu();
            Assert.Equal(1, shown);
            TestGame.NoExceptions();
        }

        [Fact]
        public void ConnectionChangesReachTheAdLibrary()
        {
            TestGame.BootToMenu();
            var changes = new System.Collections.Generic.List<bool>();
            AdManager.NetworkStateChangedEvent += changes.Add;
            // Each switch of reachability is given 1.5 seconds of play to be noticed and reaches
            // the event once, so the list ends as false, then true.
            Application.internetReachability = NetworkReachability.NotReachable;
            TestGame.Run(1.5f);
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            TestGame.Run(1.5f);
            Assert.Equal(new[] { false, true }, changes);
        }
    }
}
