// Stand-in for Unity: MonoBehaviour with its messages, coroutines and Invoke by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<PendingInvoke> invokes = new List<PendingInvoke>();

        public Coroutine StartCoroutine(IEnumerator routine) => StartRoutine(routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Messages.Find(GetType(), methodName, value != null ? 1 : 0);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return StartRoutine((IEnumerator)m.Invoke(this, value != null ? new[] { value } : null), methodName);
        }

        internal Coroutine StartRoutine(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine, methodName);
            coroutines.Add(c);
            c.Advance();
            return c;
        }

        public void StopCoroutine(IEnumerator routine) { foreach (var c in coroutines.Where(c => c.root == routine).ToArray()) c.Stop(); }
        public void StopCoroutine(string methodName) { foreach (var c in coroutines.Where(c => c.methodName == methodName).ToArray()) c.Stop(); }
        public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) { AddInvoke(methodName, time, -1f); }
        /// <summary>
        /// A negative repeatRate fires once here, as Invoke does. Unity throws a UnityException for
        /// any rate that is non-zero and not above 0.00001.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) { AddInvoke(methodName, time, repeatRate); }
        void AddInvoke(string methodName, float time, float repeat)
        {
            if (Messages.Find(GetType(), methodName, 0) == null)
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            invokes.Add(new PendingInvoke { methodName = methodName, due = Time.time + time, repeat = repeat });
        }
        public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.methodName == methodName); }
        public bool IsInvoking(string methodName) => invokes.Any(i => i.methodName == methodName);
    }

    internal class PendingInvoke
    {
        public string methodName;
        public float due, repeat;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waiting;
        float resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner; root = routine; this.methodName = methodName;
            stack.Push(routine);
        }

        internal bool WaitsForEndOfFrame => waiting is WaitForEndOfFrame;

        internal bool Ready()
        {
            switch (waiting)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= resumeAt;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                case WWW www: return www.isDone;
                default: return true;
            }
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        internal void Advance()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (done) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                waiting = y;
                if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                return;
            }
        }
    }

    // Finds and calls the messages Unity sends by name, private ones included.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (cache.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethod);
            return cache[key] = m;
        }

        internal static bool Has(MonoBehaviour mb, string name) => Find(mb.GetType(), name, 0) != null;

        internal static void Call(MonoBehaviour mb, string name, object arg = null)
        {
            var m = Find(mb.GetType(), name, arg != null ? 1 : 0) ?? (arg != null ? Find(mb.GetType(), name, 0) : null);
            if (m == null) return;
            try
            {
                var result = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator e && mb) mb.StartRoutine(e, null);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }

    // Awake/OnEnable/OnDisable/OnDestroy as Unity sends them. While a scene or a copy is being built,
    // Awake waits until the builder has set every field, as Unity's deserialisation does.
    internal static class Lifecycle
    {
        static int deferDepth;
        static readonly List<Component> deferred = new List<Component>();

        sealed class DeferScope : IDisposable
        {
            public void Dispose()
            {
                if (--deferDepth > 0) return;
                var list = deferred.ToArray();
                deferred.Clear();
                foreach (var c in list) Wake(c);
            }
        }

        internal static IDisposable Defer() { deferDepth++; return new DeferScope(); }

        internal static void Added(Component c)
        {
            if (c.gameObject.isPrefab) return;
            if (deferDepth > 0) deferred.Add(c); else Wake(c);
        }

        static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed || mb.gameObject.isPrefab || mb.awoken || !mb.gameObject.activeInHierarchy) return;
            mb.awoken = true;
            Messages.Call(mb, "Awake");
            if (mb.enabledState && !mb.destroyed && mb.gameObject.activeInHierarchy) Messages.Call(mb, "OnEnable");
        }

        internal static HashSet<GameObject> ActiveTree(GameObject go)
        {
            var set = new HashSet<GameObject>();
            foreach (var t in go.GetComponentsInChildren<Transform>(true))
                if (t.gameObject.activeInHierarchy) set.Add(t.gameObject);
            return set;
        }

        internal static void ActivityChanged(HashSet<GameObject> before, GameObject go)
        {
            if (go.isPrefab) return;
            foreach (var t in go.GetComponentsInChildren<Transform>(true))
            {
                var g = t.gameObject;
                bool was = before.Contains(g), now = g.activeInHierarchy;
                if (was == now) continue;
                foreach (var c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb)) continue;
                    if (now)
                    {
                        if (!mb.awoken) { if (deferDepth > 0) deferred.Add(mb); else Wake(mb); }
                        else if (mb.enabledState) Messages.Call(mb, "OnEnable");
                    }
                    else if (mb.awoken)
                    {
                        if (mb.enabledState) Messages.Call(mb, "OnDisable");
                        mb.StopAllCoroutines();
                    }
                }
            }
        }

        internal static void Destroyed(Component c, bool wasActive)
        {
            if (!(c is MonoBehaviour mb)) return;
            if (mb.awoken)
            {
                if (wasActive && mb.enabledState) Messages.Call(mb, "OnDisable");
                Messages.Call(mb, "OnDestroy");
            }
            mb.StopAllCoroutines();
            mb.invokes.Clear();
        }
    }
}
