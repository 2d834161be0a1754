// The start: does Unity's part for the game's scripts. It registers the scenes and prefabs, sets a
// data folder, loads the first scene and runs the player loop at a fixed step, taking the player's
// touches as typed commands on standard input.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Application.persistentDataPath = args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "player-data");
            Debug.quiet = Environment.GetEnvironmentVariable("GAME_LOG") == null;
            // A second argument starts at that scene instead of the game's first one.
            Game.Start(args.Length > 1 ? args[1] : null);
            Console.WriteLine(Game.Screen());
            if (args.Length < 2)
            {
                if (Object.FindObjectOfType<MIVEFEN.Other.Info.PrivacyPolicy>() != null)
                {
                    Console.WriteLine("(closing the privacy notice with the back key)");
                    Game.Back();
                }
                Game.RunUntilMenu();
                Console.WriteLine(Game.Screen());
            }
            Console.WriteLine("commands: tap <object>, back, hold <object>, release, drag <object> <dx>, tilt <x>, away, run <seconds>, quit");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0) continue;
                string arg = parts.Length > 1 ? parts[1] : "";
                switch (parts[0])
                {
                    case "tap": if (!Game.Tap(arg)) Console.WriteLine("nothing to tap named " + arg); break;
                    case "hold": if (!Game.Hold(arg)) Console.WriteLine("nothing to hold named " + arg); break;
                    case "release": Game.Release(); break;
                    case "drag":
                        var drag = arg.Split(' ');
                        if (drag.Length != 2 || !Game.Drag(drag[0], float.Parse(drag[1], System.Globalization.CultureInfo.InvariantCulture))) Console.WriteLine("nothing to drag named " + arg);
                        break;
                    case "back": Game.Back(); break;
                    case "away": Game.Background(); break;
                    case "tilt": Game.Tilt(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); break;
                    case "run": Game.Run(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); break;
                    case "quit": Application.Quit(); return 0;
                    default: Console.WriteLine("unknown command " + parts[0]); continue;
                }
                Console.WriteLine(Game.Screen());
                if (Application.quitRequested) return 0;
            }
            return 0;
        }
    }
}
