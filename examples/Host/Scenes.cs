// The scene and prefab builders: in code, the objects of each scene with the fields the scripts
// read, as Unity's scene files would hold them. Art is a blank placeholder.
using MIVEFEN.Other.Info;
using UnityEngine;
using UnityEngine.SceneManagement;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        public static void Register()
        {
            if (SceneManager.sceneCountInBuildSettings > 0) return;
            SceneManager.Register("First", First);
            SceneManager.Register("MainMenu", MainMenu);
            SceneManager.Register("loader_scene", LoaderScene);
            foreach (var race in new[] { "Hawaii_Final", "Desert", "Snow_bis", "Hawaii_night" })
                SceneManager.Register(race, Race);
            // The ad library's example: its loader, which brings its ad manager up, and the blank
            // menu it loads.
            SceneManager.Register("LoaderSceneExample", () => Obj("LoaderExample").AddComponent<LoaderExample>());
            SceneManager.Register("MenuSceneExample", () => Obj("ExampleMenu"));
            RegisterPrefabs();
        }

        public static Camera InterfaceCamera(string name = "InterfaceCamera")
        {
            var cam = Obj(name).AddComponent<Camera>();
            cam.orthographic = true;
            cam.orthographicSize = 360;
            cam.transform.position = new Vector3(0, 0, -100);
            cam.tag = "MainCamera";
            return cam;
        }

        // Scene 0: the loader, the privacy notice and the persistent singletons.
        static void First()
        {
            BeginScene();
            // TouchManager's own camera serves the touches of every scene.
            var touch = InterfaceCamera("TouchManager");
            touch.tag = "Untagged";
            Add<TouchManager>(touch.gameObject);

            var cars = Add<CarsData>(Obj("CarsData"));
            cars.cars = new[] { Car("Civic", "CIVIC"), Car("Mustang", "MUSTANG"), Car("Supra", "SUPRA"), Car("Police", "POLICE") };
            cars.decalsColors = new[] { Color.white, Color.red, Color.black };

            Add<TSVManager>(Obj("TSVManager"));
            Add<ShopManager>(Obj("ShopManager"));
            Add<GPSManager>(Obj("GPSManager"));
            // Each sound at full volume, so the options' sliders alone set how loud it plays.
            var sound = Add<SoundManager>(Obj("SoundManager"));
            sound.menuVolume = sound.gamePlayVolume = sound.buttonVolume = sound.hornVolume = sound.collisionVolume = 1;
            sound.crashVolume = sound.doubleHornVolume = sound.coinVolume = sound.overtakeVolume = sound.sharpTurnVolume = 1;
            sound.coin2Volume = sound.wheelSpinVolume = sound.crashLandingVolume = 1;
            Add<Logger>(Obj("Logger"));
            Add<TimeManager>(Obj("TimeManager"));
            var rater = Add<RaterManager>(Obj("RaterManager"));
            rater.raterWindow.AddComponent<RaterWindow>();
            rater.raterWindow.SetActive(false);
            Button("RateHigh", rater.raterWindow.transform, rater.raterWindow.GetComponent<RaterWindow>(), "RateHigh");
            Button("RateLow", rater.raterWindow.transform, rater.raterWindow.GetComponent<RaterWindow>(), "RateLow");
            Button("RateLater", rater.raterWindow.transform, rater.raterWindow.GetComponent<RaterWindow>(), "RateLater");
            Modal(rater.raterWindow, onTop: true);

            var loader = Add<Loader>(Obj("Loader"));
            loader.interfaceCamera = touch;

            var privacy = Add<PrivacyPolicy>(Obj("PrivacyPolicy"));
            privacy.persistent = true;
            privacy.startButton = Button("PrivacyStart", privacy.transform, privacy, "Show");
            privacy.initialTextObject.text = "Please read our privacy policy";
            privacy.paragraphPrefab = Prefabs.Create(() =>
            {
                var p = Obj("Paragraph");
                p.AddComponent<RectTransform>().sizeDelta = new Vector2(600, 40);
                p.AddComponent<UnityEngine.UI.Text>();
                return p;
            });
            privacy.contentRect.gameObject.SetActive(false);
            privacy.scroll.gameObject.SetActive(false);
            privacy.progressBar.gameObject.SetActive(false);
            privacy.errorTextObject.gameObject.SetActive(false);
        }

        // A car of the scene's CarsData. The gears and brakes are the police car's own (the daily
        // race drives it as they are); the other cars take theirs from the balance tables.
        static CarsData.CarData Car(string name, string displayName)
        {
            float[] speeds = { 0, 78, 143, 208, 260 };
            var gears = new PlayerCarControl.Gear[4];
            for (int i = 0; i < gears.Length; i++)
                gears[i] = new PlayerCarControl.Gear
                {
                    curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)),
                    minVel = speeds[i], maxVel = speeds[i + 1], timeToMax = 2 + i,
                };
            return new CarsData.CarData
            {
                name = name,
                displayName = displayName,
                carSprite = BlankSprite(),
                paintColors = new[] { Color.white, Color.red, Color.black, Color.yellow },
                specularColors = new[] { Color.white, Color.white, Color.white, Color.white },
                decalsOrder = new[] { 0, 1, 2 },
                decals = new[] { new Decal(), new Decal { Price = 500 }, new Decal { Price = 1000 } },
                gears = gears,
                brakeController = new PlayerCarControl.BreakController { curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)), minVel = 20, maxVel = 100, timeToMax = 2 },
                turnSpeed = 1.5f,
            };
        }
    }
}
