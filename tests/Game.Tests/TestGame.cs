// Starts the game for a test as the host does: fresh engine state and saved data, the game's and the
// plug-ins' static fields back to their first values, the host's scene builders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public static class TestGame
    {
        static Dictionary<FieldInfo, object> initialStatics;

        static IEnumerable<FieldInfo> Statics() =>
            new[] { typeof(MenuController).Assembly, typeof(Unibiller).Assembly }
                .SelectMany(a => a.GetTypes())
                .Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral && !f.IsInitOnly);

        // A fresh start, with nothing saved unless a data folder of an earlier start is given; the
        // first scene is loaded but not yet run.
        public static void Reset(string dataPath = null)
        {
            if (initialStatics == null)
            {
                foreach (var t in Statics().Select(f => f.DeclaringType).Distinct())
                    try { RuntimeHelpers.RunClassConstructor(t.TypeHandle); } catch (TypeInitializationException) { }
                initialStatics = Statics().ToDictionary(f => f, f => f.GetValue(null));
            }
            PlayerLoop.Reset();
            foreach (var pair in initialStatics) pair.Key.SetValue(null, pair.Value);
            MIVEFEN.MoPubLib.AdManagerBase<AdManager>.ResetAds();
            Application.persistentDataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            // What the localization manager's static constructor does when the game starts.
            MIVEFEN.Localization.LocalizationManager.Init();
            Debug.quiet = true;
            UnityEngine.Random.InitState(1);
            Debug.exceptions.Clear();
            Scenes.Register();
            SceneManager.LoadScene(0);
        }

        // Boots to the main menu as a player does: the privacy notice is closed with the back key.
        public static void BootToMenu()
        {
            Reset();
            Host.Game.Run(1f);
            Host.Game.Back();
            Host.Game.RunUntilMenu();
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        }

        // Quits and starts the game again on the same saved data, as the next session; `before` may
        // change the saved data first.
        public static void Restart(System.Action before = null)
        {
            Application.Quit();
            Reset(Application.persistentDataPath);
            before?.Invoke();
            Host.Game.RunUntilMenu();
        }

        // Boots and picks English on the first-launch language pane; the game services sign in by
        // themselves.
        public static void OpenMainMenu()
        {
            BootToMenu();
            Tap("FlagBritish");
            Assert.True(MenuController.instance.paneMainMenu.activeSelf);
        }

        public static void Tap(string name) => Assert.True(Host.Game.Tap(name), "nothing to tap named " + name);

        public static void Run(float seconds) => Host.Game.Run(seconds);

        public static void NoExceptions() => Assert.True(Debug.exceptions.Count == 0, string.Join("\n", Debug.exceptions));
    }
}
