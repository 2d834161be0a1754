// Stand-in for Unity: scenes registered by the host with builders, prefabs, Resources, PlayerPrefs, WWW.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly int index;
        internal Scene(int index) { this.index = index; }
        public int buildIndex => index;
        public string name => index >= 0 && index < SceneManager.scenes.Count ? SceneManager.scenes[index].name : (index == -1 ? "DontDestroyOnLoad" : "");
        public GameObject[] GetRootGameObjects()
        {
            int i = index;
            return GameObject.all.Where(g => !g.destroyed && g.transform.parent == null && !g.persistent && g.sceneIndex == i).ToArray();
        }
    }

    public static class SceneManager
    {
        internal static readonly List<(string name, Action builder)> scenes = new List<(string, Action)>();
        internal static int activeIndex = -1;
        static int pending = -1;
        static AsyncOperation pendingOp;

        // The host registers each scene in build order with the code that creates its objects.
        public static void Register(string name, Action builder) { scenes.Add((name, builder)); }

        public static Scene GetActiveScene() => new Scene(activeIndex);
        public static int sceneCountInBuildSettings => scenes.Count;

        /// <summary>
        /// An unknown name throws here, unlike Unity, which logs an error and loads nothing.
        /// </summary>
        static int IndexOf(string name)
        {
            int i = scenes.FindIndex(s => s.name == name);
            if (i < 0) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            return i;
        }

        public static void LoadScene(string name) { pending = IndexOf(name); }
        /// <summary>
        /// The index is not checked here, so a bad index throws later from Load when the pending
        /// load runs; Unity logs an error instead.
        /// </summary>
        public static void LoadScene(int index) { pending = index; }

        public static AsyncOperation LoadSceneAsync(string name)
        {
            pendingOp = new AsyncOperation(IndexOf(name));
            return pendingOp;
        }

        internal static void ProcessPending()
        {
            if (pendingOp != null)
            {
                var op = pendingOp;
                // Progress rises in fixed steps of 0.3 per call and is capped at 0.9 until
                // activation, unlike Unity, which reports real loading progress.
                op.progress = Math.Min(0.9f, op.progress + 0.3f);
                if (op.progress >= 0.9f && op.allowSceneActivation)
                {
                    pendingOp = null;
                    Load(op.sceneIndex);
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
            if (pending >= 0) { int i = pending; pending = -1; Load(i); }
        }

        static void Load(int index)
        {
            foreach (var go in GameObject.all.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.persistent) go.DestroyNow();
            activeIndex = index;
            Time.LevelLoaded();
            using (Lifecycle.Defer()) scenes[index].builder();
        }

        internal static void Reset() { activeIndex = -1; pending = -1; pendingOp = null; }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal readonly int sceneIndex;
        internal AsyncOperation(int sceneIndex) { this.sceneIndex = sceneIndex; }
        public bool allowSceneActivation = true;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    // Prefabs: the host registers a builder under each path given to Resources.Load<GameObject>.
    public static class Prefabs
    {
        internal static int building;
        static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> built = new Dictionary<string, GameObject>();

        public static void Register(string path, Func<GameObject> builder) { builders[path] = builder; }

        // Builds an object as an asset: it gets no messages and is found by no search until copied.
        public static GameObject Create(Func<GameObject> builder)
        {
            building++;
            try { return builder(); }
            finally { building--; }
        }

        internal static GameObject Load(string path)
        {
            if (built.TryGetValue(path, out var go)) return go;
            if (!builders.TryGetValue(path, out var builder)) return null;
            return built[path] = Create(builder);
        }

        internal static void Reset() { built.Clear(); }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        static string FindFile(string path)
        {
            var dir = Path.Combine(folder, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string name = Path.GetFileName(path);
            return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name || Path.GetFileName(f) == name);
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            if (typeof(GameObject).IsAssignableFrom(type) || type == typeof(Object))
            {
                var prefab = Prefabs.Load(path);
                if (prefab != null || type == typeof(GameObject)) return prefab;
            }
            string key = type.FullName + ":" + path;
            if (cache.TryGetValue(key, out var cached)) return cached;
            string file = FindFile(path);
            if (file == null) return null;
            Object result;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var options = new JsonSerializerOptions { IncludeFields = true };
                result = (Object)JsonSerializer.Deserialize(File.ReadAllText(file), type, options);
            }
            else if (type == typeof(Object) || type == typeof(TextAsset)) result = new TextAsset(File.ReadAllText(file));
            else return null;
            result.name = Path.GetFileName(path);
            return cache[key] = result;
        }

        /// <summary>
        /// This does nothing here, unlike Unity, which unloads the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object asset) { }
        /// <summary>
        /// The operation is already done when returned, unlike Unity, where unloading finishes on a
        /// later frame.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation(-1) { isDone = true, progress = 1f };
        internal static void Reset() { cache.Clear(); Prefabs.Reset(); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var p in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)))
                        values[p.Key] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString()
                            : p.Value.TryGetInt32(out int i) && !p.Value.GetRawText().Contains('.') ? (object)i : (float)p.Value.GetDouble();
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            // A whole float keeps its decimal point, so that it reads back as a float.
            File.WriteAllText(FilePath, "{" + string.Join(",", Values.Select(p => JsonSerializer.Serialize(p.Key) + ":" + (p.Value is float f && f == Math.Floor(f)
                ? f.ToString("0.0", CultureInfo.InvariantCulture) : JsonSerializer.Serialize(p.Value)))) + "}");
        }

        internal static void Reset() { values = null; }
    }

    // Sends nothing out: the addresses in the code are the maker's servers. The request completes on
    // a later frame with an error, so the scripts take their offline branches.
    public class WWW : IDisposable
    {
        readonly int doneFrame;
        public WWW(string url) { this.url = url; doneFrame = Time.frameCount + 1; }
        public string url { get; }
        public bool isDone => Time.frameCount >= doneFrame;
        public float progress => isDone ? 1f : 0f;
        public string error => isDone ? "Cannot resolve destination host" : null;
        public string text => "";
        public void Dispose() { }
    }
}
