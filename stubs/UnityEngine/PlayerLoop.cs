// Stand-in for Unity: the player loop (driven by the host), Time, Debug, Application and Screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        static readonly List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();

        internal static void ScheduleDestroy(Object obj, float t) { destroyQueue.Add((obj, Time.time + t)); }

        static MonoBehaviour[] Behaviours() =>
            GameObject.all.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();

        static void Send(string message)
        {
            foreach (var mb in Behaviours())
                if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) Messages.Call(mb, message);
        }

        // One frame as Unity runs it: Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate,
        // end-of-frame coroutines, destruction, scene loading.
        public static void RunFrame(float deltaTime)
        {
            SceneManager.ProcessPending();
            Time.Advance(deltaTime);
            foreach (var mb in Behaviours())
                if (!mb.destroyed && mb.awoken && !mb.started && mb.isActiveAndEnabled) { mb.started = true; Messages.Call(mb, "Start"); }
            // FixedUpdate runs exactly once per frame in this stub, unlike Unity, which runs it
            // zero or more times per frame at a fixed timestep.
            Send("FixedUpdate");
            Send("Update");
            foreach (var mb in Behaviours())
                foreach (var inv in mb.invokes.ToArray())
                {
                    if (mb.destroyed || !mb.invokes.Contains(inv) || Time.time < inv.due) continue;
                    if (inv.repeat > 0) inv.due += inv.repeat; else mb.invokes.Remove(inv);
                    Messages.Call(mb, inv.methodName);
                }
            foreach (var mb in Behaviours())
                foreach (var c in mb.coroutines.ToArray())
                    if (!c.done && !c.WaitsForEndOfFrame && c.Ready()) c.Advance();
            Send("LateUpdate");
            foreach (var mb in Behaviours())
                foreach (var c in mb.coroutines.ToArray())
                    if (!c.done && c.WaitsForEndOfFrame) c.Advance();
            foreach (var d in destroyQueue.ToArray())
                if (Time.time >= d.due) { destroyQueue.Remove(d); if (d.obj) d.obj.DestroyNow(); }
            SceneManager.ProcessPending();
            Input.EndFrame();
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (var mb in Behaviours()) if (mb.awoken) Messages.Call(mb, "OnApplicationPause", paused);
        }

        // Clears every object and static engine state, for a fresh start in tests.
        public static void Reset()
        {
            foreach (var go in GameObject.all.ToArray()) if (go.transform.parent == null) go.DestroyNow();
            destroyQueue.Clear();
            Time.Reset();
            Input.EndFrame();
            SceneManager.Reset();
            Resources.Reset();
            Application.Reset();
            PlayerPrefs.Reset();
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float timeSinceLevelLoad => time - levelLoadTime;
        public static int frameCount { get; private set; }
        static float levelLoadTime;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale; time += deltaTime;
            frameCount++;
        }
        internal static void LevelLoaded() { levelLoadTime = time; }
        internal static void Reset() { timeScale = 1f; deltaTime = unscaledDeltaTime = time = levelLoadTime = 0; frameCount = 0; }
    }

    public static class Debug
    {
        public static bool quiet;
        public static readonly List<Exception> exceptions = new List<Exception>();
        public static void Log(object message) { if (!quiet) Console.Error.WriteLine(message); }
        public static void LogError(object message) { if (!quiet) Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { exceptions.Add(e); if (!quiet) Console.Error.WriteLine("Exception: " + e); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "game-data");
        public static string lastOpenedURL;
        public static bool quitRequested;

        public static void OpenURL(string url) { lastOpenedURL = url; }
        public static void Quit()
        {
            quitRequested = true;
            foreach (var mb in GameObject.all.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray())
                if (mb.awoken) Messages.Call(mb, "OnApplicationQuit");
            // As Unity does, what PlayerPrefs hold is written when the application quits.
            PlayerPrefs.Save();
        }
        internal static void Reset()
        {
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            systemLanguage = SystemLanguage.English;
            lastOpenedURL = null; quitRequested = false;
        }
    }

    // A phone held sideways, as the game's layouts expect.
    public static class Screen
    {
        public static int width = 1280, height = 720;
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class SystemInfo
    {
        public static bool supportsAccelerometer = true;
        public static bool supportsGyroscope = false;
    }

    public static class QualitySettings
    {
        public static int level { get; private set; } = 2;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
    }

    public enum SystemLanguage
    {
        Arabic, Chinese, Danish, Dutch, English, French, German, Indonesian, Italian, Japanese, Korean,
        Polish, Portuguese, Russian, Spanish, Thai, Turkish, ChineseSimplified, ChineseTraditional, Unknown
    }
}
