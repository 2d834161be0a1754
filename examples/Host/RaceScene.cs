// The race scenes (Hawaii_Final, Desert, Snow_bis, Hawaii_night) and the prefabs they load: the
// road with its lanes, GameController with the traffic car prefabs, the HUD (GameInterface) with
// its pedals, the result, revive and tutorial windows, the camera rig and the player cars.
using VacuumShaders.CurvedWorld;
using UnityEngine;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        public static readonly string[] CarNames = { "Civic", "Mustang", "Supra", "Police" };
        public const int TrafficCarKinds = 5;

        static void Race()
        {
            BeginScene();
            var ui = InterfaceCamera();
            ui.tag = "Untagged";
            Add<MultiTouchManager>(ui.gameObject).interfaceCamera = ui;

            // The 3D camera rig: CarCamera drives it, the holder shakes.
            var cam = Obj("MainCamera").AddComponent<Camera>();
            cam.orthographic = false;
            cam.tag = "MainCamera";
            Obj("PoliceLightFlares", cam.transform);
            var carCamera = Add<CarCamera>(cam.gameObject);
            Add<CurvedWorld_Controller>(cam.gameObject);
            Add<CurveWorldManager>(cam.gameObject);
            Add<EngineSoundController>(Obj("EngineSound"));

            // The road: four lanes 3 wide across z, between the road's lines at z 6, 3, 0, -3 and
            // -6; the two at z > 0 are oncoming in two line. The car starts at z = 0.
            var game = Add<GameController>(Obj("GameController"));
            game.carCamera = carCamera;
            // Two line keeps the scene's traffic limit; the other modes set it by speed.
            game.trafficCarLimit = 8;
            game.tracks = new GameController.Track[4];
            for (int i = 0; i < game.tracks.Length; i++)
            {
                float center = 4.5f - 3f * i;
                game.tracks[i] = new GameController.Track
                {
                    leftLine = Obj("Lane" + i + "Left", game.transform).transform,
                    rightLine = Obj("Lane" + i + "Right", game.transform).transform,
                };
                game.tracks[i].leftLine.position = new Vector3(0, 0, center + 1.5f);
                game.tracks[i].rightLine.position = new Vector3(0, 0, center - 1.5f);
            }
            game.trafficCars = new GameObject[TrafficCarKinds];
            for (int i = 0; i < TrafficCarKinds; i++) game.trafficCars[i] = Prefabs.Create(() => TrafficCarPrefab("Traffic" + i));
            game.policeCar = Prefabs.Create(() => TrafficCarPrefab("PoliceTraffic"));
            game.startCurve = new AnimationCurve(new Keyframe(0, -1), new Keyframe(0.5f, 0), new Keyframe(1, 1));
            game.weatherPrefab = Prefabs.Create(() =>
            {
                var weather = Obj("Weather");
                Add<WeatherController>(weather).effects = new[] { Obj("Rain", weather.transform) };
                return weather;
            });
            game.TimeGate = Prefabs.Create(() => { var gate = Obj("TimeGate"); gate.AddComponent<BoxCollider>(); return gate; });

            // The HUD and its windows; the windows first, so that the HUD's fields find them.
            var result = Add<ResultWindow>(Obj("ResultWindow", null, false));
            var summaryObject = Obj("ResultSummary", null, false);
            var summary = Add<StageSummary>(summaryObject);
            summary.resultWindow = summaryObject.AddComponent<ResultWindow>();
            Fill(summary.resultWindow);
            var bonus = Add<ResultBonusWindow>(Obj("ResultBonusWindow", null, false));
            var hud = Add<GameInterface>(Obj("GameInterface"));
            hud.statTexts = new TextMesh[7];
            hud.pointsFloatingText = Prefabs.Create(() => FloatingTextPrefab("PointsText"));
            hud.cashFloatingText = Prefabs.Create(() => FloatingTextPrefab("CashText"));
            hud.timeFloatingText = Prefabs.Create(() => FloatingTextPrefab("TimeText"));
            Fill(hud);
            hud.resultWindow = result.gameObject;
            hud.resultSummary = summaryObject;
            hud.resultBonusWindow = bonus.gameObject;
            foreach (var pane in new[] { hud.pauseWindow, hud.optionWindow, hud.loadingWindow, hud.over100Popup, hud.useBrakeHint, hud.blend,
                hud.popupInfo, hud.popupBuyHard, hud.brokenGlass, hud.paneControllsSelect, hud.tutorialController.gameObject, hud.reviveWindow.gameObject })
                pane.SetActive(false);
            // Each stat's label under the object that the HUD shows and hides for the mode.
            string[] statNames = { "over100", "score", "oneWheel", "distance", "wrongWay", "money", "lives" };
            var statObjects = new[] { hud.over100Object, hud.pointsObject, hud.oneWheelObject, hud.distanceObject, hud.oppositeObject, hud.moneyObject, hud.goLife };
            for (int i = 0; i < statNames.Length; i++)
            {
                hud.statTexts[i].name = statNames[i];
                hud.statTexts[i].transform.SetParent(statObjects[i].transform, false);
            }
            hud.throttleButton.name = "Throttle";
            hud.brakeButton.name = "Brake";
            hud.hornButton.name = "Horn";
            hud.bigBrakeButton.name = "BigBrake";
            Add<TurnButton>(hud.leftArrow).turnSide = TurnButton.TurnSide.left;
            Add<TurnButton>(hud.rightArrow).turnSide = TurnButton.TurnSide.right;
            hud.leftArrow.name = "Left";
            hud.rightArrow.name = "Right";
            // The pedals low on either side, the arrows above them, the big brake between; the
            // game sizes and moves them for the chosen steering. The swipe area spans the screen
            // behind them.
            Place(hud.throttleButton.gameObject, 500, -250, 160, 120);
            Place(hud.brakeButton.gameObject, -500, -250, 160, 120);
            Place(hud.leftArrow, -560, -100, 140, 120);
            Place(hud.rightArrow, 560, -100, 140, 120);
            Place(hud.bigBrakeButton.gameObject, 0, -300, 300, 100);
            hud.whiteScreen.gameObject.AddComponent<MeshRenderer>();
            foreach (var control in new[] { hud.throttleButton.gameObject, hud.brakeButton.gameObject, hud.bigBrakeButton.gameObject, hud.leftArrow, hud.rightArrow })
                control.AddComponent<SpriteRenderer>();
            Add<SwipeController>(hud.swipe);
            Place(hud.swipe, 0, -100, 1280, 300, 10);
            var buyMoney = Add<BuyMoneyPopupController>(hud.popupBuyHard);
            GameButton("BuyMoney1", buyMoney.transform, buyMoney, "Buy1st");
            GameButton("BuyMoney2", buyMoney.transform, buyMoney, "Buy2nd");
            GameButton("BuyMoneyClose", buyMoney.transform, hud, "BuyMoneyPopupBack");
            var tutorial = hud.tutorialController;
            // The hints' texts show and hide with them.
            tutorial.tutorialText.transform.SetParent(tutorial.hint.transform, false);
            tutorial.secondTutorialText.transform.SetParent(tutorial.secondHint.transform, false);
            tutorial.throttleButton = hud.throttleButton.gameObject;
            tutorial.brakeButton = hud.brakeButton.gameObject;
            tutorial.leftArrowButton = hud.leftArrow;
            tutorial.rightArrowButton = hud.rightArrow;
            // The big brake's two pulsing halves are the tutorial's own hints.
            foreach (var half in new[] { tutorial.bigButtonBrakeLeft, tutorial.bigButtonBrakeRight })
            {
                half.AddComponent<SpriteRenderer>();
                half.SetActive(false);
            }
            GameButton("Pause", hud.pauseButton.transform, hud, "Pause");
            GameButton("Resume", hud.pauseWindow.transform, hud, "Pause");
            GameButton("PauseOptions", hud.pauseWindow.transform, hud, "OpenOptions");
            hud.buttonPauseRestart.transform.SetParent(hud.pauseWindow.transform, false);
            hud.buttonPauseMenu.transform.SetParent(hud.pauseWindow.transform, false);
            GameButton("PauseRestart", hud.buttonPauseRestart.transform, hud, "Restart");
            GameButton("PauseMenu", hud.buttonPauseMenu.transform, hud, "MainMenu");

            foreach (var window in new[] { result, summary.resultWindow })
            {
                var t = window.transform;
                Add<SliderAdPremium>(window.sliderAdPremium);
                // The panel rests off the right edge, where it slides in from, and itself takes the
                // tap where it slides in.
                window.sliderAdPremium.transform.localPosition = new Vector3(1024, -11, 2);
                GameButton("AdSlider", window.sliderAdPremium.transform, window, "AdSliderClicked").transform.localPosition = Vector3.zero;
                // The fuel label, bar and refill timer show only while the game has fuel.
                window.gasTimerText.transform.SetParent(window.gasSlider.transform, false);
                foreach (var fuel in new Component[] { Get<TextMesh>(window.currencyPanel, "_Fuel"), window.currencyPanel.gasBar, window.gasSlider })
                    fuel.transform.SetParent(window.fuelButtonGroup.transform, false);
                // The result rows: each label sits in a row of its own inside a group, as the
                // scripts that hide a row or place missions under the rows expect.
                foreach (var label in new[] { window.overtakes, window.over100, window.wrongWay, window.oneWheel, window.overallDistance })
                {
                    var row = Obj(label.name + "Row", Obj(label.name + "Group", t).transform);
                    label.transform.SetParent(row.transform, false);
                }
                // Each button under the object that the window shows and hides for it.
                GameButton("Restart", Get<GameObject>(window, "restartButton").transform, window, "RestartGame");
                GameButton("NextStage", Get<GameObject>(window, "nextStageButton").transform, window, "OpenNextStage");
                GameButton("StageSelect", t, window, "StageSelect");
                GameButton("ToGarage", t, window, "Garage");
                GameButton("DoubleByVideo", window.doubleButton.transform, window, "WatchDoubleMoney");
                GameButton("DoubleByPurchase", t, window, "BuyDoubleMoney");
                GameButton("Share", t, window, "ShareScore");
                GameButton("ToShop", Get<GameObject>(window, "shopButton").transform, window, "OpenShop");
            }
            bonus.button.SetActive(false);
            GameButton("BonusContinue", bonus.button.transform, hud, "OpenGarage");
            // The revive window's own buttons, which it shows and hides.
            var revive = hud.reviveWindow;
            foreach (var (field, name, method) in new[] { ("_HardRevive", "ReviveHard", "HardRevive"), ("_VideoRevive", "ReviveVideo", "VideoRevive"),
                ("_TutorialRevive", "ReviveTutorial", "TutorialRevieve") })
            {
                var button = Get<global::GameButton>(revive, field);
                button.name = name;
                button.control = revive;
                button.methodName = method;
            }
            GameButton("ReviveSkip", revive.transform, revive, "SkipRevive");
            // Its message box (not enough currency) waits hidden, with its own OK.
            var popup = Get<Popup>(revive, "_Popup");
            popup.gameObject.SetActive(false);
            GameButton("PopupOk", popup.transform, popup, "Hide");
            var steering = Add<SteeringSelect>(hud.paneControllsSelect);
            GameButton("SteerTilt", hud.paneControllsSelect.transform, steering, "SelectTilt");
            GameButton("SteerButtons", hud.paneControllsSelect.transform, steering, "SelectButtons");
            GameButton("SteerSwipe", hud.paneControllsSelect.transform, steering, "SelectSwipe");
            var options = Add<GameOptionController>(hud.optionWindow);
            GameButton("ToggleSteering", hud.optionWindow.transform, options, "ToggleSteering");
            GameButton("ToggleAcceleration", hud.optionWindow.transform, options, "ToggleAcceleration");
            GameButton("OptionsDone", hud.optionWindow.transform, hud, "Pause");
            OptionSlider(global::Slider.SliderMode.fx, hud.optionWindow.transform);
            // The camera button is a button of its own kind that calls its own handler.
            var change = Add<ChangeCamera>(Obj("ChangeCamera", hud.optionWindow.transform));
            change.control = change;
            change.methodName = "ChangeCamPerspective";

            foreach (var window in new[] { hud.paneControllsSelect, hud.pauseWindow, hud.optionWindow, hud.reviveWindow.gameObject, popup.gameObject,
                result.gameObject, summaryObject, bonus.gameObject, hud.popupBuyHard })
                Modal(window);

            Add<StageMissions>(Obj("StageMissions", hud.transform));
            Add<StageDistance>(Obj("StageDistance", hud.transform));
            Add<LinesController>(Obj("Lines"));
        }

        // A touch target at a place of its own on the screen, sized for a finger.
        static void Place(GameObject go, float x, float y, float width, float height, float z = 0)
        {
            go.transform.position = new Vector3(x, y, z);
            var box = go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
            box.size = new Vector3(width, height, 1);
        }

        static GameObject TrafficCarPrefab(string name)
        {
            // A car stands on the road, from y 0 up, turned to drive along x as the traffic code
            // keeps it.
            var car = Obj(name);
            car.tag = "TrafficCar";
            car.transform.rotation = Quaternion.Euler(0, 90, 0);
            var box = car.AddComponent<BoxCollider>();
            box.size = new Vector3(1.8f, 1.4f, 4f);
            box.center = new Vector3(0, 0.7f, 0);
            var traffic = Add<TrafficCar>(car);
            traffic.carCollider = box;
            traffic.maxSpeed = 80;
            // km/h a second: a car behind a slower one brakes before it reaches it.
            traffic.breakPower = 20;
            traffic.acceleration = 10;
            return car;
        }

        // A score, cash or time text that rises for a second and a half, fading.
        static GameObject FloatingTextPrefab(string name)
        {
            var text = Add<FloatingText>(Obj(name));
            text.speed = 60;
            text.timeLife = 1.5f;
            return text.gameObject;
        }

        static GameObject PlayerCarPrefab(string name)
        {
            var car = Obj(name);
            car.transform.rotation = Quaternion.Euler(0, 90, 0);
            var body = car.AddComponent<BoxCollider>();
            var player = Add<PlayerCarControl>(car);
            player.carName = name;
            player.changeGearTime = 0.3f;
            foreach (var box in new[] { body, (BoxCollider)player.tppCollider, (BoxCollider)player.fppCollider })
            {
                box.size = new Vector3(1.8f, 1.4f, 4f);
                box.center = new Vector3(0, 0.7f, 0);
            }
            player.carCollider = player.tppCollider;
            player.cameraHolder.gameObject.AddComponent<ShakeCam>();
            // The front wheels turn on pivots of their own.
            player.wheelObjs = new Transform[2];
            for (int i = 0; i < 2; i++) player.wheelObjs[i] = Obj("FrontWheel" + i, Obj("WheelPivot" + i, car.transform).transform).transform;
            player.bodyRenderers = new Renderer[] { car.AddComponent<MeshRenderer>() };
            // The needles sweep from -120 to 120 degrees over 0-300 km/h and 0-6000 RPM.
            foreach (var (needle, max) in new[] { (player.tachometerSpeed, 300f), (player.tachometeMotorRotation, 6000f) })
            {
                needle.vMaxORrotationMax = max;
                needle.minAngle = -120;
                needle.maxAngle = 120;
            }
            return car;
        }

        static void RegisterRacePrefabs()
        {
            foreach (var name in CarNames)
                Prefabs.Register("Player/" + name, () => PlayerCarPrefab(name));
            Prefabs.Register("flareNew", () =>
            {
                var flare = Obj("flareNew");
                Add<VelneroUtils.XPosChanger>(flare);
                return flare;
            });
        }
    }
}
