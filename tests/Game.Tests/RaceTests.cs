/*
 * These tests drive the game through its own menu buttons into a race, step frames with the test
 * host, and assert on the race controller, the player's car, the HUD, shop balances and
 * PlayerPrefs. RunUntil is the core loop: it advances frames until a condition holds or a time
 * budget runs out, and fails the test otherwise. Drive, ToRace and CrashIntoOncomingCar build on
 * it. TrafficAhead places traffic cars relative to the player, which lets a test force crashes,
 * near misses and lane changes. Each test first boots into the game, and most finish by checking
 * that no exception was logged.
 */
using System;
using System.IO;
using System.Linq;
using GooglePlayGames;
using MIVEFEN.MoPubLib;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    public class RaceTests
    {
        /// <summary>
        /// These accessors re-read their singletons on every use, so after a restart or scene load
        /// they point at the new instances rather than at stale ones. Race stays null until a race
        /// scene's controller exists, which is what ToRace waits for.
        /// </summary>
        static GameController Race => GameController.instance;
        static PlayerCarControl Player => Race.playerObj;
        static GameInterface Hud => GameInterface.instance;
        /// <summary>
        /// The soft-currency balance, read fresh each time; tests capture it before an action and
        /// compare afterwards to measure what was paid.
        /// </summary>
        static decimal Soft => ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);

        // Runs until done; with an open road the traffic ahead is taken away, so that no car is hit
        // by chance.
        static void RunUntil(Func<bool> done, float seconds = 40f, bool openRoad = false)
        {
            // Simulated time is counted by adding the host's step per frame rather than by reading
            // Time.time, so the budget still runs out while the game is paused. The condition is
            // checked before each frame, so no frame runs if it already holds.
            for (float t = 0; t < seconds && !done(); t += Host.Game.Step)
            {
                if (openRoad)
                    foreach (var car in UnityEngine.Object.FindObjectsOfType<TrafficCar>()) UnityEngine.Object.Destroy(car.gameObject);
                Host.Game.Frame();
            }
            // The condition is evaluated once more here, so a condition first met on the last
            // frame still passes; the message names the budget that was exceeded.
            Assert.True(done(), "not reached in " + seconds + " s");
        }

        static void Drive(float seconds)
        {
            // The end time is taken from game time, so a paused game never reaches it and Drive
            // fails. The extra second of budget absorbs frame-step rounding, for example two
            // seconds of driving get three.
            float end = Time.time + seconds;
            RunUntil(() => Time.time >= end, seconds + 1f, openRoad: true);
        }

        // From the menu's buttons into a race, with the tutorial already done unless asked.
        static void ToRace(string mode = "Mode_one_line", string map = "Map_suburbs", Action before = null, bool tutorialDone = true)
        {
            // The preference writes below come after the menu is up and before any race button is
            // tapped. They mark the tilt tutorial and the first tutorial as done and record three
            // races played.
            BootToMenu();
            Tap("FlagBritish");
            if (tutorialDone)
            {
                PlayerPrefs.SetInt("tutorialAutoTilt", 1);
                PlayerPrefs.SetInt(Global.PlayerPrefsName.racesPlayed, 3);
                PlayerPrefs.SetInt("FirstTutEnd", 1);
            }
            // The hook runs after those defaults, so it can override them, as the swipe test does
            // by setting steering to 2.
            before?.Invoke();
            Tap("Garage");
            Tap("GaragePlay");
            Tap("FreeModes");
            Tap(mode);
            Tap(map);
            // Only when the tutorial is still pending does the flow show a controls screen that
            // has to be continued past.
            if (!tutorialDone) Tap("ControlsContinue");
            // Waits with the default 40 s budget until a controller exists and has left its
            // starting phase.
            RunUntil(() => Race != null && !Race.starting);
        }

        // A traffic car in the player's lane just ahead, as the spawner would place one; an
        // oncoming one crashes into the player.
        static TrafficCar TrafficAhead(float dx, bool oncoming = false)
        {
            // Clones the first traffic prefab, so the controller's traffic list must not be empty.
            var car = UnityEngine.Object.Instantiate(Race.trafficCars[0]);
            // x runs along the road (the player's x grows while driving) and z runs across the
            // lanes, so keeping the player's z puts the car in the player's lane; a negative dx
            // places it behind.
            car.transform.position = new Vector3(Player.transform.position.x + dx, 0, Player.transform.position.z);
            var traffic = car.GetComponent<TrafficCar>();
            // The lane index is set to 1 whatever the z; tests that move the car sideways
            // afterwards set the index themselves.
            traffic.trackIndex = 1;
            traffic.backward = oncoming;
            return traffic;
        }

        // An oncoming car hits the player, whose only life is lost: the revive window opens.
        static void CrashIntoOncomingCar()
        {
            // At only 3 units ahead and driving backward, the car reaches the player almost at
            // once, well within the 5 s wait.
            TrafficAhead(3, oncoming: true);
            RunUntil(() => Hud.reviveWindow.gameObject.activeSelf, 5f);
        }

        [Fact]
        public void RaceStartsWithThePlayersCarPaintAndUpgradesFromTheMenu()
        {
            ToRace(before: () =>
            {
                // The edited entry is saved and also written back into the table, so both the
                // stored data and the in-memory list show car 1 as owned, painted with colour 2
                // and at speed level 1; the "car" pref selects it.
                var info = CarsData.carsInfo[1];
                info.available = true;
                info.color = 2;
                info.colors[2] = true;
                info.speed = 1;
                info.Save();
                CarsData.carsInfo[1] = info;
                PlayerPrefs.SetInt("car", 1);
            });
            Assert.Equal("Hawaii_Final", SceneManager.GetActiveScene().name);
            Assert.Equal("Mustang", Player.carName);
            Assert.Equal(CarsData.instance.cars[1].paintColors[2], Player.bodyRenderers[0].material.GetColor("_Color"));
            // The expected top speed of the first gear is the table's GetVelocityMax(1, 0) scaled
            // by GetCarSpeedMod(1, 1) for the speed level set above, compared to three decimal
            // places.
            Assert.Equal(TSVManager.instance.GetVelocityMax(1, 0) * TSVManager.instance.GetCarSpeedMod(1, 1), Player.gears[0].maxVel, 3);
            Assert.True(Player.isMoving);
            Assert.False(TutorialController.tutorialOn);
            NoExceptions();
        }

        [Fact]
        public void FirstRaceAsksForSteeringAndStartsTheTutorial()
        {
            // Without the prefs written, the first-race flow runs: the controls pane, then the
            // tutorial.
            ToRace(tutorialDone: false);
            RunUntil(() => Hud.paneControllsSelect.activeSelf);
            Tap("SteerButtons");
            // Choosing the buttons stores steering 1 and turns tilt steering off.
            Assert.Equal(1, PlayerPrefs.GetInt("steering"));
            Assert.False(Player.tiltSteering);
            Run(1f);
            Assert.True(Race.tutorial);
            // One second in, the race is in tutorial mode and not yet ready for play.
            Assert.False(Race.gameReady);

            // Each step waits for its control: brake, then left, then right; then the race starts.
            foreach (var control in new[] { "BigBrake", "Left", "Right" })
            {
                // Each control appears only when its step begins; Hold returns false if the
                // control cannot be found.
                RunUntil(() => Host.Game.Find(control) != null, 5f);
                Assert.True(Host.Game.Hold(control));
                Run(1f);
                Host.Game.Release();
                Run(1f);
            }
            RunUntil(() => Race.GameStarted, 5f);
            Assert.Equal(1, PlayerPrefs.GetInt("tutorialAutoButtons"));
            Assert.False(Hud.tutorialController.tutorialText.gameObject.activeInHierarchy);

            // After the tutorial the arrows steer and the big brake stays.
            Drive(2f);
            Assert.True(Host.Game.Hold("Left"));
            Run(0.3f);
            Assert.True(Player.turnValue < 0);
            Host.Game.Release();
            Assert.True(Host.Game.Hold("BigBrake"));
            Host.Game.Release();

            // A crash in the first race is revived for free.
            CrashIntoOncomingCar();
            // The hard-currency revive is not offered here, so the tap finds nothing and returns
            // false; the tutorial revive is used instead.
            Assert.False(Host.Game.Tap("ReviveHard"));
            Tap("ReviveTutorial");
            RunUntil(() => !Race.isPaused && !Race.gameOver, 5f);
            NoExceptions();
        }

        [Fact]
        public void DrivingFollowsTheGearTablesPedalsAndSteering()
        {
            ToRace();
            // The speed at gear 2 is checked against the table minimum with one unit of tolerance.
            RunUntil(() => Player.GetCurrentGear() == 2);
            Assert.True(Player.currentSpeed > TSVManager.instance.GetVelocityMin(0, 1) - 1);
            // With the road kept clear, the car reaches the maximum velocity of table row 3 within
            // 20 s and should then be in gear 4.
            RunUntil(() => Player.currentSpeed >= TSVManager.instance.GetVelocityMax(0, 3), 20f, openRoad: true);
            Assert.Equal(4, Player.GetCurrentGear());
            // The needles stand by speed and RPM.
            Assert.True(Host.Build.Get<float>(Player.tachometerSpeed, "angle") > 0);
            Assert.True(Host.Build.Get<float>(Player.tachometeMotorRotation, "angle") > -120);

            // A car without stop lights brakes and lets go as well.
            Player.stopLights = null;
            float before = Player.currentSpeed;
            Assert.True(Host.Game.Hold("Brake"));
            Run(1f);
            Assert.True(Player.currentSpeed < before);
            Host.Game.Release();
            Run(0.5f);
            // Half a second after release, the car's private braking flag has to be clear again.
            Assert.False(Host.Build.Get<bool>(Player, "braking"));

            // The pedal is let go when its finger lifts, while another rests on the empty road.
            Assert.True(Host.Game.Hold("Brake"));
            // Finger 1 touches the screen centre, away from any button, while finger 0 holds the
            // brake.
            Input.touchList.Add(new Touch { fingerId = 1, phase = TouchPhase.Began, position = new Vector2(Screen.width / 2f, Screen.height / 2f) });
            Run(0.2f);
            // Dropping finger 0 from the touch list simulates a lifted finger without calling
            // Release, so the button has to notice the missing touch by itself.
            Input.touchList.RemoveAll(t => t.fingerId == 0);
            Run(0.2f);
            Assert.False(Hud.brakeButton.isPressed);
            Host.Game.Release();

            // Tilting the phone steers toward the next lane.
            float z = Player.transform.position.z;
            Host.Game.Tilt(0.4f);
            Drive(0.5f);
            Assert.True(Player.turnValue > 0);
            // A positive tilt gives a positive turn value and moves the car off its starting z.
            Assert.NotEqual(z, Player.transform.position.z);
            Host.Game.Tilt(0f);

            // The curved world bends as the race goes on; left and down bend the other way from
            // right and up.
            Assert.NotEqual(Vector3.zero, Race.carCamera.GetComponent<VacuumShaders.CurvedWorld.CurvedWorld_Controller>().GetBend());
            var tables = TSVManager.instance;
            // Each direction's angle-range table has to carry the opposite sign of its
            // counterpart.
            Assert.True(tables.WorldLeftAngleRange(0, 1) < 0 && tables.WorldRightAngleRange(0, 0) > 0);
            Assert.True(tables.WorldDownAngleRange(0, 1) < 0 && tables.WorldUpAngleRange(0, 0) > 0);
            NoExceptions();
        }

        [Fact]
        public void CameraViewSwitchesBetweenThirdAndFirstPerson()
        {
            ToRace();
            bool fpp = Global.isFPP;
            Tap("Pause");
            Tap("PauseOptions");
            Tap("ChangeCamera");
            Assert.NotEqual(fpp, Global.isFPP);
            // After switching view, the active collider has to be the one that belongs to that
            // view.
            Assert.Same(Global.isFPP ? Player.fppCollider : Player.tppCollider, Player.carCollider);
        }

        [Fact]
        public void TrafficSpawnsInFreeLanesChangesLaneAndIsRemovedBehind()
        {
            ToRace();
            // With every lane blocked ahead no car is placed, and none is counted.
            Drive(1f);
            // The private car counter is read before blocking the lanes, so any car counted while
            // the walls stand would show as a difference.
            int counted = Host.Build.Get<int>(Race, "carCount");
            var walls = new System.Collections.Generic.List<GameObject>();
            // For each lane, boxes are placed from 150 to 2980 units ahead in steps of 20, which
            // is 143 per lane, on the player's layer at the lane's left edge.
            foreach (var track in Race.tracks)
                for (float x = 150; x < 3000; x += 20)
                {
                    var wall = new GameObject("Wall") { layer = Player.gameObject.layer };
                    walls.Add(wall);
                    wall.AddComponent<BoxCollider>().size = new Vector3(5, 2, 0.2f);
                    wall.transform.position = new Vector3(Player.transform.position.x + x, 1, track.GetLeft());
                }
            Run(2f);
            // The earlier Drive removed any traffic, so an empty scene here means nothing was
            // spawned while the walls stood.
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<TrafficCar>());
            Assert.Equal(counted, Host.Build.Get<int>(Race, "carCount"));
            walls.ForEach(UnityEngine.Object.Destroy);

            // A car behind one that is leaving the lane brakes, and speeds up again once the lane
            // is free.
            var turning = TrafficAhead(80);
            var braking = TrafficAhead(50);
            // The braking car starts 30 units behind the turning one and is 30 faster, so it
            // closes in and must slow below 70 before recovering to at least 79 once the lead car
            // has left.
            turning.maxSpeed = turning.currentSpeed = 50;
            braking.maxSpeed = braking.currentSpeed = 80;
            turning.TryChangeTrack();
            RunUntil(() => braking.currentSpeed < 70, 3f);
            RunUntil(() => braking.currentSpeed >= 79, 5f);
            // Its z stays 0 to three places, so the braking car kept its lane rather than
            // swerving.
            Assert.Equal(0, braking.transform.position.z, 3);
            UnityEngine.Object.Destroy(turning.gameObject);
            UnityEngine.Object.Destroy(braking.gameObject);

            // A car that catches up with a slower one in its lane moves to the free lane beside.
            var slow = TrafficAhead(80);
            var fast = TrafficAhead(45);
            slow.maxSpeed = slow.currentSpeed = 50;
            fast.maxSpeed = fast.currentSpeed = 80;
            // Passes once the faster car has moved more than 2.5 units across from the slower one.
            RunUntil(() => Math.Abs(fast.transform.position.z - slow.transform.position.z) > 2.5f, 4f);

            // Ten seconds of normal spawning follow, after which every car must sit within 1.6
            // units of a lane centre and no more than 200 units behind the player.
            Run(10f);
            var cars = UnityEngine.Object.FindObjectsOfType<TrafficCar>();
            Assert.NotEmpty(cars);
            var lanes = Race.tracks.Select(t => t.GetCenter()).ToArray();
            Assert.All(cars, c => Assert.Contains(lanes, z => Math.Abs(z - c.transform.position.z) < 1.6f));
            Assert.All(cars, c => Assert.True(c.transform.position.x > Player.transform.position.x - 200));

            // A car 300 units behind is beyond that limit and must be gone within 3 s. The
            // assertion below relies on Unity's bool conversion, which is false for a destroyed
            // object.
            var behind = TrafficAhead(-300);
            Run(3f);
            Assert.False(behind);
            NoExceptions();
        }

        [Fact]
        public void ScoreGrowsWithSpeedAndNearMissesAreCountedOnTheHud()
        {
            ToRace();
            Drive(8f);
            Assert.True(Race.score > 0);
            // HUD slot 1 shows the score truncated to an integer, and slot 6 shows the life count.
            Assert.Equal(((int)Race.score).ToString(), Hud.statTexts[1].text);
            Assert.Equal(PlayerCarControl.Life_amount.ToString(), Hud.statTexts[6].text);

            // A car in the next lane, passed close by, is a near miss with its floating text.
            int missed = Player.overTaked;
            var car = TrafficAhead(30);
            // Moved 3 units across and given lane index 2, the car sits in the next lane, close
            // beside the player's path.
            car.transform.position += new Vector3(0, 0, -3);
            car.trackIndex = 2;
            RunUntil(() => Player.overTaked > missed, 5f);
            // The combo window is read the moment the near miss is counted, as the baseline for
            // the decay check below.
            float window = Host.Build.Get<float>(Player, "overTakingTime");
            // The floating text is found by its clone name; it must rise during its first half
            // second.
            var text = GameObject.Find("PointsText(Clone)");
            float y = text.transform.position.y;
            Run(0.5f);
            Assert.True(text && text.transform.position.y > y);
            // In the second half of its life it fades.
            Run(0.5f);
            Assert.True(text.GetComponentsInChildren<Renderer>().Single().material.color.a < 1);
            // The combo window runs down at the clock's pace.
            Assert.Equal(window - 1f, Host.Build.Get<float>(Player, "overTakingTime"), 1);
            // One line shows no money on the HUD.
            Assert.False(Hud.statTexts[5].gameObject.activeInHierarchy);
            NoExceptions();
        }

        [Fact]
        public void CrashCostsALifeAndAHardReviveContinuesTheRace()
        {
            ToRace();
            Drive(3f);
            var shakeCam = Player.cameraHolder.GetComponent<ShakeCam>();
            // Before the crash the camera shake runs in Dual mode; the crash switches it to None
            // and adds a shake component to the race camera.
            Assert.Equal(ShakeCam.NoiseType.Dual, shakeCam.type);
            TrafficAhead(3, oncoming: true);
            RunUntil(() => Race.gameOver);
            Assert.Equal(1, Race.crashes);
            Assert.NotNull(Race.carCamera.GetComponent<VelneroUtils.Shake>());
            Assert.Equal(ShakeCam.NoiseType.None, shakeCam.type);
            RunUntil(() => Hud.reviveWindow.gameObject.activeSelf, 3f);

            // Without the currency a message box holds the countdown until it is closed.
            Tap("ReviveHard");
            // The popup is a private field of the revive window, read by name.
            var popup = Host.Build.Get<Popup>(Hud.reviveWindow, "_Popup");
            Assert.True(popup.gameObject.activeSelf);
            Tap("PopupOk");
            Assert.False(popup.gameObject.activeSelf);

            int cost = TSVManager.instance.ReviveHardCost(0);
            // Crediting the cost plus one means a successful revive leaves exactly 1 behind, which
            // shows precisely the cost was taken.
            ShopManager.instance.CreditBalance(cost + 1, ShopManager.CurrencyType.hard);
            Tap("ReviveHard");
            Assert.Equal(1, ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard));
            RunUntil(() => !Race.isPaused && !Race.gameOver, 5f);
            Assert.False(Hud.reviveWindow.gameObject.activeSelf);
            Run(2f);
            // Two seconds after the revive, no results window has opened.
            Assert.False(Hud.resultWindow.activeSelf);
            NoExceptions();
        }

        [Fact]
        public void ReviveCountdownRunsOutToTheResultsAndAVideoReviveNeedsAnAd()
        {
            ToRace();
            Drive(3f);
            CrashIntoOncomingCar();
            // With no rewarded video ready, the video revive button cannot be tapped, so the
            // countdown is left to expire.
            Assert.False(Host.Game.Tap("ReviveVideo"));
            RunUntil(() => Hud.resultWindow.activeSelf, 8f);
            Assert.False(Hud.reviveWindow.gameObject.activeSelf);
        }

        [Fact]
        public void ResultsCreditTheMoneySaveTheBestScoreAndReportIt()
        {
            // With fuel switched off by the config, the results show no fuel.
            ToRace(mode: "Mode_time_challenge", before: () => ConfigurationManager.Instance.configuration.fuelAvailable = false);
            // A time challenge ends by itself; the open road keeps a crash from ending it early.
            RunUntil(() => Race.gameOver, 120f, openRoad: true);
            RunUntil(() => Hud.reviveWindow.gameObject.activeSelf, 5f);
            Tap("ReviveSkip");
            RunUntil(() => Hud.resultWindow.activeSelf, 3f);
            // The three seconds give the results time to credit the earnings before the balance is
            // checked.
            Run(3f);
            Assert.True(Soft > 0);
            // The best time-challenge score is stored under "scoreTime" as the truncated score.
            Assert.Equal((int)Race.score, PlayerPrefs.GetInt("scoreTime"));
            // Screen() dumps the visible UI as text, and the fuel labels must be missing from it.
            Assert.DoesNotContain("_Fuel:", Host.Game.Screen());
            Assert.DoesNotContain("gasTimerText:", Host.Game.Screen());
            // Outside a won stage there is no next stage, and no video doubles without an ad.
            Assert.False(Host.Game.Tap("NextStage"));
            Assert.False(Host.Game.Tap("DoubleByVideo"));
            // Checks that the score board was reported to the leaderboard platform by reading back
            // its top scores.
            Assert.Contains(GPSAndroidBoards(), b => b == "LEADERBOARD_ID_BEST_TIME");

            // The share button shares the score; the day's race log holds the race.
            Tap("Share");
            Run(1f);
            // The score appears in the shared text with group separators, formatted with "N0" in
            // the current culture.
            Assert.Contains(((int)Race.score).ToString("N0"), GPSAndroid.lastShare);
            // The race log file is named after today's date inside the persistent data folder.
            string log = Path.Combine(Application.persistentDataPath, DateTime.Now.ToString("yyyy-MM-dd") + ".txt");
            Assert.Contains("Race ID 1 [time_challenge]", File.ReadAllText(log));
            NoExceptions();
        }

        static string[] GPSAndroidBoards()
        {
            var result = new System.Collections.Generic.List<string>();
            // The list is returned right after LoadScores, so it only holds the board's id if the
            // callback has already run by then and the board has at least one score.
            PlayGamesPlatform.Instance.LoadScores("LEADERBOARD_ID_BEST_TIME", GooglePlayGames.BasicApi.LeaderboardStart.TopScores, 9,
                GooglePlayGames.BasicApi.LeaderboardCollection.Public, GooglePlayGames.BasicApi.LeaderboardTimeSpan.Weekly,
                data => { if (data.Scores.Length > 0) result.Add(data.Scores[0].leaderboardID); });
            return result.ToArray();
        }

        [Fact]
        public void ResultsMoneyIsDoubledByAVideoAndTheGarageButtonOpensTheGarage()
        {
            // A later session: the first one holds the language popup, and the daily bonus comes
            // on the next menu load.
            ToRace(before: () => { Restart(); Tap("buttons0"); });
            // Taken after entering the race, so it already includes the daily bonus; later deltas
            // count only race earnings.
            decimal daily = Soft;
            Drive(6f);
            CrashIntoOncomingCar();
            Tap("ReviveSkip");
            Run(4f);
            decimal earned = Soft - daily;
            Assert.True(earned > 0);

            // Buying the double answers unpaid and pays nothing.
            Tap("DoubleByPurchase");
            Run(1f);
            // The unpaid purchase leaves the balance unchanged.
            Assert.Equal(daily + earned, Soft);

            AdManagerBase<AdManager>.MakeRewardedVideoReady();
            // The wait lets the results screen pick up the ready video before it is tapped.
            Run(6f);
            Tap("DoubleByVideo");
            Run(4f);
            // The video pays the earnings a second time: the balance is the baseline plus twice
            // what was earned.
            Assert.Equal(daily + earned * 2, Soft);

            // The results' ad slider plays the next video and pays its reward.
            decimal hard = ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard);
            AdManagerBase<AdManager>.MakeRewardedVideoReady();
            Run(2f);
            Tap("AdSlider");
            Run(1f);
            // The slider's ad is used up and pays hard currency.
            Assert.False(AdManager.IsRewardedVideoReady());
            Assert.True(ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard) > hard);

            Tap("ToGarage");
            RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 10f);
            Run(1f);
            Assert.True(MenuController.instance.paneGarage.activeSelf);
            NoExceptions();
        }

        [Fact]
        public void PauseStopsTimeAndResumesAfterTheCountdown()
        {
            ToRace();
            Drive(2f);
            Tap("Pause");
            // Pausing sets timeScale to 0, and a further second of frames must leave the car where
            // it was.
            Assert.Equal(0f, Time.timeScale);
            Assert.True(Race.isPaused);
            float x = Player.transform.position.x;
            Run(1f);
            Assert.Equal(x, Player.transform.position.x);

            Tap("Resume");
            // Resume starts a countdown; the race stays paused until it ends, within 5 s.
            RunUntil(() => !Race.isPaused, 5f);
            Assert.Equal(1f, Time.timeScale);
            Run(0.5f);
            Assert.True(Player.transform.position.x > x);

            // Leaving the app pauses the race.
            Host.Game.Background();
            Assert.True(Race.isPaused);
            Tap("Resume");
            RunUntil(() => !Race.isPaused, 5f);

            // Restart pays the fuel again and starts the race anew through loader_scene.
            var first = Race;
            int fuel = Global.CurrentFuel;
            Tap("Pause");
            Tap("PauseRestart");
            // A new controller instance, different from the captured one, shows the scene really
            // reloaded.
            RunUntil(() => Race != null && Race != first && !Race.starting, 10f);
            Assert.Equal("Hawaii_Final", SceneManager.GetActiveScene().name);
            // Restarting takes GasCost(0) from the tank.
            Assert.Equal(fuel - TSVManager.instance.GasCost(0), Global.CurrentFuel);

            // With no fuel, restart offers a refill over the pause window: closed, the window is
            // back; paid in hard currency, the tank is full and restart starts the race.
            Global.SetFuel(-Global.CurrentFuel);
            Tap("Pause");
            Tap("PauseRestart");
            Assert.True(Hud.popupBuyHard.activeSelf);
            Tap("BuyMoneyClose");
            Assert.True(Hud.pauseWindow.activeSelf && !Hud.popupBuyHard.activeSelf);
            // Credits exactly one refill's hard cost; the second restart tap reopens the offer and
            // BuyMoney1 fills the tank to MaxGasSize.
            ShopManager.instance.CreditBalance(TSVManager.instance.GasHardCost(0), ShopManager.CurrencyType.hard);
            Tap("PauseRestart");
            Tap("BuyMoney1");
            Assert.Equal(Global.MaxGasSize, Global.CurrentFuel);
            var second = Race;
            Tap("PauseRestart");
            RunUntil(() => Race != null && Race != second && !Race.starting, 10f);
            NoExceptions();
        }

        [Fact]
        public void StoryStageWonSavesStarsPaysTheRewardOnceDoubledAndOpensTheNextStage()
        {
            // The same setup as ToRace, but through the story map and its first stage pin instead
            // of the free modes.
            BootToMenu();
            Tap("FlagBritish");
            PlayerPrefs.SetInt("tutorialAutoTilt", 1);
            PlayerPrefs.SetInt(Global.PlayerPrefsName.racesPlayed, 3);
            PlayerPrefs.SetInt("FirstTutEnd", 1);
            Tap("Garage");
            Tap("GaragePlay");
            Tap("Story");
            Tap("Pin1");
            Tap("PlayStage");
            RunUntil(() => Race != null && !Race.starting);
            Assert.True(Global.isStoryMode);

            RunUntil(() => Race.gameOver, 60f, openRoad: true);
            Assert.True(Race.StageWon);
            RunUntil(() => Hud.resultSummary.activeSelf, 5f);
            var summary = Hud.resultSummary.GetComponent<StageSummary>();
            Assert.True(summary.StarsCount >= 1);
            Assert.Equal(summary.StarsCount, PlayerPrefs.GetInt("stage0"));
            // The next stage is unlocked with 0 stars; the default of -1 tells an unset key apart
            // from an unlocked stage.
            Assert.Equal(0, PlayerPrefs.GetInt("stage1", -1));
            int reward = TSVManager.instance.GetReward(0, summary.StarsCount);
            Assert.True(Soft >= reward);

            decimal before = Soft;
            // Calling the double twice must pay the reward only once, and the money label must
            // show the new balance.
            summary.DoubleMoney();
            summary.DoubleMoney();
            Assert.Equal(before + reward, Soft);
            Assert.Equal(Soft.ToString(), summary.resultWindow.moneyText.text);

            // Every stage is a story mode, with a wrong-way mission only where wrong way counts.
            for (int i = 0; i < TSVManager.instance.StagesCount; i++)
            {
                var mode = TSVManager.instance.StagePlayMode(i);
                // Every stage's mode has to come before daily_race in the enum's order.
                Assert.True(mode < Global.PlayModeType.daily_race);
                Assert.True(!TSVManager.instance.MissionWrongWay(i).IsAvailable || mode == Global.PlayModeType.two_line || mode == Global.PlayModeType.free_mode);
            }
            NoExceptions();
        }

        [Fact]
        public void InGameInterstitialOnlyAfterEnoughSessionsAndGames()
        {
            ToRace();
            AdManagerBase<AdManager>.MakeInterstitialReady();
            Global.showInGameAd = true;
            // A ready ad and the in-game flag are not enough on their own: the session and game
            // counters also have to allow it.
            Assert.False(AdManager.CanShowIngameAd());

            PlayerPrefs.SetInt(Global.PlayerPrefsName.sessionsCount, TSVManager.instance.IngameSessionCounter);
            // Setting the sessions count to IngameSessionCounter and the game counter for ads to
            // the current game count meets both counters' conditions; turning no-ads on blocks the
            // ad again.
            SessionInfo.GameCounterForAd = SessionInfo.GameCounter;
            Assert.True(AdManager.CanShowIngameAd());
            PlayerPrefs.SetInt(Global.PlayerPrefsName.noAds, 1);
            Assert.False(AdManager.CanShowIngameAd());
        }

        [Fact]
        public void RaceOptionsTurnTheEffectsOffAndChangeTheSteeringOnResume()
        {
            ToRace();
            // The first weather effect, which has to be active when effects are enabled.
            var rain = WeatherController.I.effects[0];
            Assert.True(rain.activeSelf);
            Tap("Pause");
            Tap("PauseOptions");
            // Dragging the effects slider handle far to the left turns effects off, stores
            // fxEnabled as 0 and hides the rain at once.
            Assert.True(Host.Game.Drag("SliderHandle_fx", -1000));
            Assert.Equal(0, PlayerPrefs.GetInt("fxEnabled", 1));
            Assert.False(rain.activeSelf);

            Tap("ToggleSteering");
            Tap("OptionsDone");
            // After the toggle and Done, steering is stored as buttons (1) and tilt steering is
            // off.
            Assert.Equal(1, PlayerPrefs.GetInt("steering"));
            Assert.False(Player.tiltSteering);
            NoExceptions();
        }

        [Fact]
        public void SwipeSteeringTurnsWithAFingerDraggedAcrossTheScreen()
        {
            ToRace(before: () =>
            {
                // Steering mode 2 is swipe; its tutorial is marked as done so the race starts
                // straight away.
                PlayerPrefs.SetInt("steering", 2);
                PlayerPrefs.SetInt("tutorialAutoSwipe", 1);
            });
            Drive(2f);
            Assert.True(Host.Game.Hold("swipe"));
            var p = Input.touchList[0].position;
            // Finger 0 is replaced in place by a move 200 pixels to the right of where it went
            // down, which must turn the car by more than 0.5.
            Input.touchList[0] = new Touch { fingerId = 0, phase = TouchPhase.Moved, position = new Vector2(p.x + 200, p.y) };
            Run(0.2f);
            Assert.True(Player.turnValue > 0.5f, "turn " + Player.turnValue);
            Host.Game.Release();
            NoExceptions();
        }

        [Fact]
        public void AdLibraryExampleLoaderLoadsItsSceneAndDestroysItself()
        {
            // Loads the ad library's example scene directly instead of the game's menu.
            Reset();
            SceneManager.LoadScene("LoaderSceneExample");
            Run(0.1f);
            var loader = UnityEngine.Object.FindObjectOfType<LoaderExample>();
            Assert.True(AdManagerExample.Instance.BannerShown);
            RunUntil(() => SceneManager.GetActiveScene().name == "MenuSceneExample", 5f);
            // After the example menu has loaded, the loader object has to destroy itself within 25
            // s.
            RunUntil(() => !loader, 25f);
            NoExceptions();
        }

        [Fact]
        public void VideoReviveNeedsAnAdAndContinuesTheRaceAfterIt()
        {
            ToRace();
            Drive(3f);
            // The video is made ready before the crash, so the revive window opens with its video
            // button active.
            AdManagerBase<AdManager>.MakeRewardedVideoReady();
            CrashIntoOncomingCar();
            Assert.True(Host.Build.Get<GameButton>(Hud.reviveWindow, "_VideoRevive").gameObject.activeSelf);
            Tap("ReviveVideo");
            RunUntil(() => !Race.isPaused && !Race.gameOver, 5f);
            // Reviving by video consumes the ad.
            Assert.False(AdManager.IsRewardedVideoReady());
            Run(2f);
            Assert.False(Hud.resultWindow.activeSelf);
            NoExceptions();
        }

        [Fact]
        public void DailyRaceDrivesThePoliceCarPaysItsBonusAndContinuesToTheGarage()
        {
            OpenMainMenu();
            // The daily race is offered once a race has been played; here on a later start, the
            // day's bonus taken.
            Assert.False(Host.Game.Tap("DailyQuestPlay"));
            Restart(() =>
            {
                PlayerPrefs.SetInt("tutorialAutoTilt", 1);
                PlayerPrefs.SetInt(Global.PlayerPrefsName.racesPlayed, 3);
            });
            Tap("buttons0");
            decimal before = Soft;
            // Sending the app into pause schedules its notifications; the one with key 4 must be
            // among them.
            PlayerLoop.SendApplicationPause(true);
            Assert.True(Notifications.scheduled.ContainsKey(4));
            Tap("DailyQuestPlay");
            Assert.Equal(Global.PlayModeType.daily_race, Global.playModeType);
            // Starting the daily race locks it until tomorrow, stored as that date in invariant
            // culture.
            Assert.Equal(System.DateTime.Today.AddDays(1).ToString(System.Globalization.CultureInfo.InvariantCulture), PlayerPrefs.GetString(Global.PlayerPrefsName.lockTime));
            RunUntil(() => Race != null && !Race.starting);
            Assert.Equal("Police", Player.carName);
            Global.dailyReward = 5;
            // With a reward of 5 per overtake and 4 overtakes, the bonus is 5 × 4 = 20, credited
            // on top of the balance taken after the daily bonus.
            Player.overTaked = 4;
            RunUntil(() => Race.gameOver, 120f, openRoad: true);
            RunUntil(() => Hud.resultBonusWindow.activeSelf, 10f);
            Assert.Equal(before + 20, Soft);
            RunUntil(() => GameObject.Find("BonusContinue") != null, 3f);
            Tap("BonusContinue");
            RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 10f);
            Run(1f);
            Assert.True(MenuController.instance.paneGarage.activeSelf);
            NoExceptions();
        }

        [Fact]
        public void TwoLineRaceCountsTimeOver100AndTheWrongWay()
        {
            ToRace(mode: "Mode_two_line");
            // The oncoming lanes are the half of the road at z > 0: a car kept on its own side
            // counts no wrong way, steered over the middle it does.
            Assert.All(Race.tracks.Where(t => t.backward), t => Assert.True(t.rightLine.position.z >= 0));
            Host.Game.Tilt(0.3f);
            Drive(2f);
            Host.Game.Tilt(0f);
            Drive(8f);
            // A positive tilt steers toward negative z, so after a short turn and eight straight
            // seconds the car sits on its own half of the road.
            Assert.True(Player.transform.position.z < 0, "across the road at " + Player.transform.position.z);
            // An oncoming car moving to the lower-index lane ends in that lane.
            var oncoming = TrafficAhead(120, oncoming: true);
            // Placed at the centre of lane 1 and told to change lanes, the oncoming car has to
            // settle in lane 0, past that lane's centre.
            oncoming.transform.position = new Vector3(oncoming.transform.position.x, 0, Race.tracks[1].GetCenter());
            oncoming.TryChangeTrack();
            RunUntil(() => oncoming.transform.position.z > Race.tracks[0].GetCenter() + 0.2f, 5f);
            Run(0.2f);
            Assert.Equal(0, oncoming.trackIndex);
            // Fast driving on its own side gives time over 100 but no wrong-way time.
            Assert.True(Race.over100Time > 0, "over 100: " + Race.over100Time);
            Assert.Equal(0f, Race.oppositeDirectionTime);
            // A negative tilt for one second carries the car over the middle, and wrong-way time
            // starts to count.
            Host.Game.Tilt(-0.3f);
            Drive(1f);
            Host.Game.Tilt(0f);
            Drive(2f);
            Assert.True(Race.oppositeDirectionTime > 0, "wrong way: " + Race.oppositeDirectionTime + " at " + Player.transform.position.z);
            // After the open-road drive removed the traffic, new cars have to appear again within
            // 5 s.
            RunUntil(() => UnityEngine.Object.FindObjectsOfType<TrafficCar>().Length > 0, 5f);
            NoExceptions();
        }
    }
}
