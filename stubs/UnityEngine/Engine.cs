// Stands in for Unity's player loop: one clock, the frame loop (Awake/OnEnable/Start/Update/OnDisable/
// OnDestroy, coroutines, tweens, end-of-frame Destroy), Time, coroutines and
// Object.Instantiate's deep copy. `Engine` itself is the host's hook (stand-in only).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        static readonly List<Action> updaters = new List<Action>();
        internal static readonly List<TweenRun> tweens = new List<TweenRun>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly Dictionary<(Type, string), (MethodInfo m, bool takesArg)> methods = new Dictionary<(Type, string), (MethodInfo, bool)>();
        internal static float time, deltaTime;
        internal static int frameCount;
        /// <summary>
        /// Each frame adds exactly 1/60 s to the clock, whatever the wall time, unlike Unity, where
        /// deltaTime measures how long the previous frame really took.
        /// </summary>
        const float Eps = 1e-4f, Dt = 1 / 60f;

        /// <summary>One frame: clock, Start, Update, coroutines, tweens, updaters, Destroys.</summary>
        public static void Frame()
        {
            ApplyDestroys();   // those asked for between frames go before this frame starts anything
            time += Dt;
            deltaTime = Dt;
            frameCount++;
            while (posted.TryDequeue(out var a)) Guard(a);
            var list = Behaviours();
            foreach (var b in list)
            {
                if (b.started || !b.isActiveAndEnabled) continue;
                b.started = true;
                if (Send(b, "Start", null) is IEnumerator e) StartCoroutine(b, e);
            }
            foreach (var b in list) if (b.started && b.isActiveAndEnabled) Send(b, "Update", null);
            foreach (var c in coroutines.ToList())
            {
                if (c.done || !c.owner || !c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); continue; }
                if (c.frame == frameCount || time + Eps < c.waitUntil || (c.waitFor != null && !c.waitFor.done)) continue;
                c.waitFor = null;
                Step(c);
            }
            foreach (var t in tweens.ToList()) if (t.Tick()) tweens.Remove(t);
            foreach (var u in updaters.ToList()) Guard(u);
            ApplyDestroys();
        }

        static void ApplyDestroys()
        {
            foreach (var d in destroys.Where(d => time + Eps >= d.at).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
        }

        public static void Run(float seconds)
        {
            float end = time + seconds;
            while (time + Eps < end) Frame();
        }

        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            float end = time + maxSeconds;
            while (!done() && time + Eps < end) Frame();
            return done();
        }

        /// <summary>A fresh process: no objects (no OnDestroy), coroutines, tweens, prefs; clock at 0.</summary>
        public static void Reset()
        {
            foreach (var g in objects)
            {
                g.destroyed = true;
                foreach (var c in g.comps) c.destroyed = true;
            }
            objects.Clear(); coroutines.Clear(); destroys.Clear(); updaters.Clear(); tweens.Clear();
            while (posted.TryDequeue(out _)) { }
            time = deltaTime = 0; frameCount = 0;
            PlayerPrefs.DeleteAll();
            Application.platform = RuntimePlatform.WindowsEditor;
            Application.openedUrls.Clear();
            Input.Reset();
            Android.Permission.granted.Clear();
            SceneManagement.SceneManager.SetActiveScene(0);
            UnityEngine.Random.InitState(Environment.TickCount);
        }

        public static void ApplicationPause(bool paused)
        {
            foreach (var b in Behaviours()) if (b.isActiveAndEnabled) Send(b, "OnApplicationPause", paused);
        }

        // Every object's behaviours, gathered in one pass before any is called (a call may add or destroy objects).
        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var g in objects) foreach (var c in g.comps) if (c is MonoBehaviour b) list.Add(b);
            return list;
        }

        internal static void AddUpdater(Action a) { if (!updaters.Contains(a)) updaters.Add(a); }
        internal static void RemoveUpdater(Action a) { updaters.Remove(a); }
        /// <summary>Runs the action on the frame loop at the next frame (any thread).</summary>
        internal static void Post(Action a) { posted.Enqueue(a); }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { LogException(e); }
        }
        static void LogException(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        /// <summary>Calls a message method by name (any visibility, also on base classes), as Unity does.</summary>
        internal static object Send(Component c, string name, object arg)
        {
            var key = (c.GetType(), name);
            if (!methods.TryGetValue(key, out var found))
            {
                MethodInfo m = null;
                for (var t = c.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                methods[key] = found = (m, m != null && m.GetParameters().Length == 1);
            }
            if (found.m == null) return null;
            try { return found.m.Invoke(c, found.takesArg ? new[] { arg } : null); }
            catch (Exception e) { LogException(e); return null; }
        }

        internal static void Activate(Component c)
        {
            if (!(c is Behaviour b) || b.awoken) return;
            b.awoken = true;
            Send(b, "Awake", null);
            if (b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnEnable", null);
        }

        /// <summary>The subtree under t went active or inactive: Awake/OnEnable or OnDisable.</summary>
        internal static void ActiveChanged(Transform t, bool nowActive)
        {
            foreach (var c in t.gameObject.comps.ToList())
            {
                if (!(c is Behaviour b)) continue;
                if (nowActive && !b.awoken) Activate(b);
                else if (b.awoken && b.enabled) Send(b, nowActive ? "OnEnable" : "OnDisable", null);
            }
            foreach (var ch in t.children.ToList()) if (ch.gameObject.activeSelf) ActiveChanged(ch, nowActive);
        }

        internal static void DestroyLater(Object obj, float t)
        {
            if (obj) destroys.Add((obj, time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject g)
            {
                if (g.activeInHierarchy) ActiveChanged(g.transform, false);
                foreach (var t in g.transform.SelfAndDescendants().Reverse())
                {
                    foreach (var c in t.gameObject.comps)
                    {
                        if (c is Behaviour b && b.awoken) Send(b, "OnDestroy", null);
                        c.destroyed = true;
                    }
                    t.gameObject.destroyed = true;
                    objects.Remove(t.gameObject);
                }
                g.transform.parent?.children.Remove(g.transform);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b && b.awoken)
                {
                    if (b.isActiveAndEnabled) Send(b, "OnDisable", null);
                    Send(b, "OnDestroy", null);
                }
                c.gameObject.comps.Remove(c);
                c.destroyed = true;
            }
            else if (obj is Component tc) DestroyNow(tc.gameObject);
            else obj.destroyed = true;
        }

        /// <summary>Scene change: every object not kept by DontDestroyOnLoad goes.</summary>
        internal static void UnloadScene()
        {
            foreach (var g in objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList()) DestroyNow(g);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        // Runs the coroutine to its next yield; a yielded IEnumerator runs nested at once.
        static void Step(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); break; }
                if (!more) { c.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator e2) { c.stack.Push(e2); continue; }
                if (y is WaitForSeconds w) c.waitUntil = time + w.seconds;
                else if (y is Coroutine k) c.waitFor = k;
                c.frame = frameCount;
                return;
            }
            c.done = true;
        }
    }

    public static class Time
    {
        public static float time { get { return Engine.time; } }
        public static float deltaTime { get { return Engine.deltaTime; } }
        /// <summary>
        /// This returns the frame clock, which moves only in Frame's 1/60 s steps, unlike Unity,
        /// where this is real elapsed time that goes on while the game is paused.
        /// </summary>
        public static float realtimeSinceStartup { get { return Engine.time; } }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float waitUntil;
        internal Coroutine waitFor;
        internal int frame;
        internal bool done;
    }

    /// <summary>Instantiate: copies the object tree; serialized fields that point inside it point at the copy.</summary>
    static class Cloner
    {
        const BindingFlags All = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static T Clone<T>(T original, Transform parent, bool worldStays, Vector3? pos = null, Quaternion? rot = null) where T : Object
        {
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null) throw new ArgumentException("Instantiate: not a GameObject or Component");
            var map = new Dictionary<Object, Object>();
            var root = Make(srcGo.transform, null, map);
            foreach (var kv in map)
                if (kv.Key is Component sc) CopyFields(sc, (Component)kv.Value, map);
            root.name = srcGo.name + "(Clone)";
            var rt = root.transform;
            if (worldStays)
            {
                rt.localPosition = pos ?? srcGo.transform.position;
                rt.localEulerAngles = rot?.eulerAngles ?? srcGo.transform.eulerAngles;
                rt.localScale = srcGo.transform.lossyScale;
            }
            if (parent != null) rt.SetParent(parent, worldStays);
            root.activeSelfFlag = srcGo.activeSelf;
            if (root.activeInHierarchy) Engine.ActiveChanged(rt, true);
            return (T)map[original];
        }

        // Builds the copy's objects and components, inactive at the root so nothing wakes yet.
        static GameObject Make(Transform src, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, src.GetType());
            if (parent == null) g.activeSelfFlag = false;
            else { g.transform.SetParent(parent, false); g.activeSelfFlag = src.gameObject.activeSelf; }
            g.tag = src.gameObject.tag;
            g.layer = src.gameObject.layer;
            map[src.gameObject] = g;
            map[src] = g.transform;
            foreach (var c in src.gameObject.comps.Skip(1))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType());
                nc.go = g;
                g.comps.Add(nc);
                map[c] = nc;
            }
            foreach (var ch in src.children) Make(ch, g.transform, map);
            return g;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(All))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
                    var v = f.GetValue(from);
                    if (Copyable(v)) f.SetValue(to, Copy(v, map));
                }
        }

        // Unity serializes objects, values, strings, arrays and lists of them, and [Serializable] classes.
        static bool Copyable(object v)
        {
            // A null field stays null in the copy. Unity's serializer instead gives a null array
            // or list an empty one, and a null field of a [Serializable] class type a new
            // instance.
            if (v == null || v is Object || v is string || v.GetType().IsValueType || v is Array) return true;
            var t = v.GetType();
            return (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) || (t.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate));
        }

        static object Copy(object v, Dictionary<Object, Object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is Array a)
            {
                var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map), i);
                return na;
            }
            if (v is IList list)
            {
                var nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in list) nl.Add(Copy(x, map));
                return nl;
            }
            var n = Activator.CreateInstance(v.GetType(), true);
            CopyFields(v, n, map);
            return n;
        }
    }
}
