// Stand-in for the Fabric audio middleware's engine-sound module: keeps volume, RPM, load and
// whether each event's engine runs.
using System.Collections.Generic;

namespace Fabric
{
    public static class SoundPack
    {
        public static class Engine
        {
            /// <summary>
            /// This stub only stores each event's values and plays no sound, unlike Fabric, which
            /// drives engine audio from them.
            /// </summary>
            public class State { public float volume = 1f, rpm, load; public bool running; }
            public static readonly Dictionary<string, State> events = new Dictionary<string, State>();

            static State Get(string eventName)
            {
                if (!events.TryGetValue(eventName, out var s)) events[eventName] = s = new State();
                return s;
            }

            public static void SetVolume(string eventName, float volume) { Get(eventName).volume = volume; }
            public static void SetRPM(string eventName, float rpm) { Get(eventName).rpm = rpm; }
            public static void SetLoad(string eventName, float load) { Get(eventName).load = load; }
            public static void Start(string eventName) { Get(eventName).running = true; }
            public static void Stop(string eventName) { Get(eventName).running = false; }
        }
    }
}
