// The host's side of the game: the fixed step, the player's touches through Input (so that they
// reach TouchManager as a finger's would), and what the screen shows.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Game
    {
        public const float Step = 1f / 30f;

        // Loads the first scene, or the one named, and runs it for a second: the game's first
        // scene until the privacy notice is up.
        public static void Start(string scene = null)
        {
            Scenes.Register();
            if (scene == null) SceneManager.LoadScene(0);
            else SceneManager.LoadScene(scene);
            Run(1f);
        }

        // Runs until the main menu is up and the loader is gone, at most the given time.
        public static void RunUntilMenu(float maxSeconds = 30f)
        {
            for (float t = 0; t < maxSeconds && !(SceneManager.GetActiveScene().buildIndex == 1 && Global.loaderDone); t += Step)
                Frame();
            Run(1f);
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f; t += Step) Frame();
        }

        // One frame, then the contacts between cars that the physics engine would report.
        public static void Frame()
        {
            PlayerLoop.RunFrame(Step);
            Contacts();
        }

        static HashSet<(int, int)> touching = new HashSet<(int, int)>();

        static void Contacts()
        {
            var cars = Object.FindObjectsOfType<CarController>().Where(c => c.carCollider != null && c.carCollider.enabled).ToArray();
            var now = new HashSet<(int, int)>();
            for (int i = 0; i < cars.Length; i++)
                for (int j = i + 1; j < cars.Length; j++)
                {
                    Bounds a = cars[i].carCollider.bounds, b = cars[j].carCollider.bounds;
                    bool overlap = a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z;
                    if (!overlap) continue;
                    var pair = (cars[i].GetInstanceID(), cars[j].GetInstanceID());
                    now.Add(pair);
                    if (touching.Contains(pair)) continue;
                    cars[i].gameObject.SendMessage("OnCollisionEnter", new Collision(cars[j].carCollider));
                    if (cars[j]) cars[j].gameObject.SendMessage("OnCollisionEnter", new Collision(cars[i].carCollider));
                }
            touching = now;
        }

        public static GameObject Find(string name) =>
            Object.FindObjectsOfType<Collider>().Where(c => c.enabled).Select(c => c.gameObject).FirstOrDefault(g => g.name == name)
            ?? GameObject.Find(name);

        static Camera TouchCamera(GameObject go) =>
            go.GetComponent<Multitouchable>() != null ? MultiTouchManager.instance.interfaceCamera : TouchManager.instance.interfaceCamera;

        static Vector2 ScreenPoint(GameObject go)
        {
            var col = go.GetComponent<Collider>();
            return TouchCamera(go).WorldToScreenPoint(col != null ? col.bounds.center : go.transform.position);
        }

        // What a finger on the object's middle touches first is the object itself.
        static bool Reachable(Collider c) =>
            OnScreen(c.gameObject) && Physics.Raycast(TouchCamera(c.gameObject).ScreenPointToRay(ScreenPoint(c.gameObject)), out var hit) && hit.collider == c;

        // Presses an object with one finger and lifts it on the next frame. A UI element that takes
        // clicks gets it as Unity's event system would pass it on.
        public static bool Tap(string name)
        {
            var clickable = Find(name)?.GetComponent<IPointerClickHandler>();
            if (clickable != null)
            {
                clickable.OnPointerClick(new PointerEventData());
                Run(0.5f);
                return true;
            }
            if (!Hold(name)) return false;
            Release();
            return true;
        }

        // A finger reaches only what is on the screen: a pane slid off it can't be touched.
        static bool OnScreen(GameObject go)
        {
            var p = ScreenPoint(go);
            return p.x >= 0 && p.x <= UnityEngine.Screen.width && p.y >= 0 && p.y <= UnityEngine.Screen.height;
        }

        public static bool Hold(string name)
        {
            var go = Find(name);
            if (go == null || !OnScreen(go)) return false;
            Input.touchList.Clear();
            Input.touchList.Add(new Touch { fingerId = 0, phase = TouchPhase.Began, position = ScreenPoint(go) });
            Frame();
            return true;
        }

        // Puts a finger on an object, slides it sideways by dx pixels and lifts it.
        public static bool Drag(string name, float dx)
        {
            if (!Hold(name)) return false;
            var p = Input.touchList[0].position;
            Input.touchList[0] = new Touch { fingerId = 0, phase = TouchPhase.Moved, position = new Vector2(p.x + dx, p.y) };
            Run(0.1f);
            Release();
            return true;
        }

        public static void Release()
        {
            Input.touchList.Clear();
            Run(0.5f);
        }

        public static void Back()
        {
            Input.keysDown.Add(KeyCode.Escape);
            Run(0.5f);
        }

        // The player switches to another app and comes back: the game is paused meanwhile.
        public static void Background()
        {
            PlayerLoop.SendApplicationPause(true);
            PlayerLoop.SendApplicationPause(false);
            Run(0.5f);
        }

        public static void Tilt(float x)
        {
            Input.acceleration = new Vector3(x, Input.acceleration.y, Input.acceleration.z);
            Run(0.5f);
        }

        // The scene, and the texts of the active labels.
        public static string Screen()
        {
            var sb = new StringBuilder();
            sb.AppendLine("== " + SceneManager.GetActiveScene().name + " ==");
            if (MenuController.instance != null && MenuController.instance.PaneCurrent != null)
                sb.AppendLine("  open pane: " + MenuController.instance.PaneCurrent.name);
            var race = GameController.instance;
            if (race != null && race.playerObj != null)
            {
                sb.AppendLine(string.Format("  car: {0:F0} km/h, gear {1}, across the road at {7:F1}, distance {2:F0}, score {3:F0}, near misses {4}, lives {5}{6}",
                    race.playerObj.currentSpeed, race.playerObj.GetCurrentGear(), race.distanceTravelled, race.score, race.playerObj.overTaked,
                    PlayerCarControl.Life_amount, Global.isStoryMode || Global.playModeType == Global.PlayModeType.time_challenge || Global.playModeType == Global.PlayModeType.daily_race ? string.Format(", time {0:F0}", race.gameTime) : "",
                    race.playerObj.transform.position.z));
                var hud = GameInterface.instance;
                foreach (var window in new[] { hud.pauseWindow, hud.optionWindow, hud.paneControllsSelect, hud.reviveWindow.gameObject, hud.resultWindow, hud.resultSummary, hud.resultBonusWindow })
                    if (window.activeInHierarchy) sb.AppendLine("  open window: " + window.name);
            }
            var buttons = Object.FindObjectsOfType<Collider>()
                .Where(c => c.enabled && (c.GetComponent<Touchable>() != null || c.GetComponent<Multitouchable>() != null) && Reachable(c))
                .Select(c => c.name)
                .Concat(Object.FindObjectsOfType<MonoBehaviour>().OfType<IPointerClickHandler>().Select(c => ((MonoBehaviour)c).name))
                .Distinct().ToArray();
            sb.AppendLine("  buttons: " + string.Join(", ", buttons));
            foreach (var t in Object.FindObjectsOfType<TextMesh>())
                if (!string.IsNullOrWhiteSpace(t.text)) sb.AppendLine("  " + t.name + ": " + t.text.Replace("\n", " "));
            foreach (var t in Object.FindObjectsOfType<UnityEngine.UI.Text>())
                if (!string.IsNullOrWhiteSpace(t.text)) sb.AppendLine("  " + t.name + ": " + t.text.Replace("\n", " "));
            return sb.ToString().TrimEnd();
        }
    }
}
