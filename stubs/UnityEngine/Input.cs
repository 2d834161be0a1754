// Stand-in for Unity: Input set by the host or a test for the next frame, and Physics.Raycast
// against the bounds of active colliders (no simulation).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { None = 0, Escape = 27, Space = 32, M = 109, V = 118, UpArrow = 273, DownArrow = 274, RightControl = 305 }

    public class Gyroscope
    {
        public bool enabled;
        public Vector3 gravity = new Vector3(0, -1, 0);
        public float updateInterval;
    }

    public static class Input
    {
        public static List<Touch> touchList = new List<Touch>();
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        public static readonly HashSet<string> buttonsDown = new HashSet<string>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition;
        public static Vector3 acceleration = new Vector3(0, -1, 0);
        public static readonly Gyroscope gyro = new Gyroscope();

        public static Touch[] touches => touchList.ToArray();
        public static int touchCount => touchList.Count;
        public static bool GetKeyDown(KeyCode k) => keysDown.Contains(k);
        public static bool GetKeyUp(KeyCode k) => keysUp.Contains(k);
        /// <summary>
        /// An unknown button name gives false in this stub, whereas Unity throws an
        /// ArgumentException for a button that is not set up in the input settings.
        /// </summary>
        public static bool GetButtonDown(string name) => buttonsDown.Contains(name);
        /// <summary>
        /// A name that is not in axes reads as 0 in this stub, whereas Unity throws an
        /// ArgumentException for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0f;

        // What lasts one frame is cleared after it; held keys, axes and tilt stay until changed.
        internal static void EndFrame()
        {
            keysDown.Clear(); keysUp.Clear(); buttonsDown.Clear();
            touchList = touchList.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                .Select(t => { t.phase = TouchPhase.Stationary; return t; }).ToList();
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>
        /// The default mask of -1 takes in every layer, including Ignore Raycast, while Unity's
        /// default, Physics.DefaultRaycastLayers, leaves that layer out.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            hit = default(RaycastHit);
            float best = float.PositiveInfinity;
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (Intersect(ray, c.bounds, out float d) && d <= maxDistance && d < best)
                {
                    best = d;
                    hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
                }
            }
            return hit.collider != null;
        }

        // As in Unity, a collider that holds the ray's origin is not hit.
        static bool Intersect(Ray ray, Bounds b, out float dist)
        {
            float tmin = 0, tmax = float.PositiveInfinity;
            bool inside = true;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i], min = b.min[i], max = b.max[i];
                inside &= o >= min && o <= max;
                if (System.Math.Abs(d) < 1e-8f) { if (o < min || o > max) { dist = 0; return false; } continue; }
                float t1 = (min - o) / d, t2 = (max - o) / d;
                if (t1 > t2) { var t = t1; t1 = t2; t2 = t; }
                tmin = System.Math.Max(tmin, t1); tmax = System.Math.Min(tmax, t2);
                if (tmin > tmax) { dist = 0; return false; }
            }
            dist = tmin;
            return !inside;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public virtual Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        // The world-space box around the rotated, scaled collider, as Unity's bounds are.
        public override Bounds bounds
        {
            get
            {
                var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                var max = -min;
                for (int i = 0; i < 8; i++)
                {
                    var corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    var p = transform.TransformPoint(corner);
                    for (int a = 0; a < 3; a++) { min[a] = System.Math.Min(min[a], p[a]); max[a] = System.Math.Max(max[a], p[a]); }
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }


    public class Rigidbody : Component { }

    public class Collision
    {
        public Collision(Collider collider) { this.collider = collider; }
        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
    }
}
