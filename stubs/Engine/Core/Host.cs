// The engine stand-in's frame loop: the one class Unity itself lacks. A host (the example, tests)
// drives the scripts with Host.Frame/Run/RunUntil, fills scenes through SceneLoading and resets
// everything with Reset. Events from other threads reach the scripts through Post.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1f / 30f;

        /// <summary>Called with a scene's name when it loads, so the host creates its objects.</summary>
        public static Action<string> SceneLoading;

        /// <summary>Exceptions thrown by scripts during the frame loop (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object wait;
            public float resumeAt;
            public Coroutine handle;
        }

        class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public float at, repeat;
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static List<GameObject> AllObjects() { return objects.Where(o => !o.destroyed).ToList(); }

        /// <summary>Queues an action for the next frame, on the main thread; safe from any thread.</summary>
        public static void Post(Action action) { posted.Enqueue(action); }

        /// <summary>Runs one frame: posted actions, a pending scene load, Start, Update, timers, coroutines, tweens, LateUpdate, destroys.</summary>
        public static void Frame()
        {
            // Time moves by exactly FrameTime each frame, whatever real time has passed, so 30
            // seconds of game time are always 900 frames; in Unity deltaTime is the measured
            // length of the last frame.
            Time.deltaTime = FrameTime;
            Time.time += FrameTime;
            while (posted.TryDequeue(out var action)) Guard(action);
            SceneManager.ProcessPending();
            var live = Behaviours();
            foreach (var b in live)
            {
                if (b.started || !b.isActiveAndEnabled) continue;
                b.started = true;
                var r = Call(b, "Start");
                if (r is IEnumerator e && b is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            // FixedUpdate runs exactly once per frame in this stub; Unity runs it on its own fixed
            // timestep, so it may run zero or several times in one frame.
            foreach (var b in live) if (b.started && b.isActiveAndEnabled) Call(b, "FixedUpdate");
            foreach (var b in live) if (b.started && b.isActiveAndEnabled) Call(b, "Update");
            RunTimers();
            RunRoutines();
            Guard(() => DG.Tweening.DOTween.Tick(FrameTime));
            foreach (var b in live) if (b.started && b.isActiveAndEnabled) Call(b, "LateUpdate");
            foreach (var d in doomed.Where(d => d.Value <= Time.time).ToList())
            {
                doomed.Remove(d);
                DestroyNow(d.Key);
            }
        }

        public static void Run(float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end) Frame();
        }

        /// <summary>Runs frames until the condition holds or the time is up; returns the condition.</summary>
        public static bool RunUntil(Func<bool> condition, float seconds)
        {
            float end = Time.time + seconds;
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!condition())
            {
                if (Time.time >= end && clock.Elapsed.TotalSeconds >= seconds) return false;
                Frame();
                System.Threading.Thread.Sleep(1);
            }
            return true;
        }

        /// <summary>Destroys every object and forgets all engine state: a fresh start.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToList()) if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            objects.Clear();
            routines.Clear();
            timers.Clear();
            doomed.Clear();
            Errors.Clear();
            while (posted.TryDequeue(out _)) { }
            SceneLoading = null;
            SceneManager.Clear();
            DG.Tweening.DOTween.Clear();
            NetState.Clear();
            Input.Reset();
            PlayerPrefs.Reload();
            Time.time = 0;
        }

        static List<Behaviour> Behaviours()
        {
            var list = new List<Behaviour>();
            foreach (var go in objects.ToList())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var c in go.components) if (c is MonoBehaviour b) list.Add(b);
            return list;
        }

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Report(e); }
        }

        static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Errors.Add(e);
            if (Debug.Enabled) Console.Error.WriteLine(e);
        }

        static MethodInfo Find(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            return m;
        }

        /// <summary>Calls a Unity message such as "Start" on a component if it has one.</summary>
        internal static object Call(Component c, string name)
        {
            if (c.destroyed) return null;
            var m = Find(c.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(c, null); }
            catch (Exception e) { Report(e); return null; }
        }

        internal static void Awaken(Component c)
        {
            if (c.awoken) return;
            c.awoken = true;
            Call(c, "Awake");
        }

        internal static void ScheduleDestroy(Object o, float at) { doomed.Add(new KeyValuePair<Object, float>(o, at)); }

        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (var c in go.components.ToArray())
                {
                    if (active && c is Behaviour b && b.enabled && b.awoken) Call(c, "OnDisable");
                    if (c.awoken) Call(c, "OnDestroy");
                    c.destroyed = true;
                }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (o is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c.gameObject.activeInHierarchy && c is Behaviour b && b.enabled && b.awoken) Call(c, "OnDisable");
                if (c.awoken) Call(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator e)
        {
            var r = new Routine { owner = owner, handle = new Coroutine() };
            r.stack.Push(e);
            routines.Add(r);
            Step(r);
            return r.handle;
        }

        static bool Ready(Routine r)
        {
            switch (r.wait)
            {
                case null: return true;
                case WaitForSeconds w: return Time.time >= r.resumeAt;
                case AsyncOperation a: return a.isDone;
                case Coroutine c: return c.done;
                // WaitForEndOfFrame lands here, so the routine resumes at the next coroutine pass,
                // which comes before LateUpdate; Unity resumes it at the end of the frame it
                // yielded in, after rendering.
                default: return true;
            }
        }

        static void RunRoutines()
        {
            foreach (var r in routines.ToList())
            {
                if (!routines.Contains(r)) continue;
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) { routines.Remove(r); r.handle.done = true; continue; }
                if (Ready(r)) Step(r);
            }
        }

        /// <summary>Runs a coroutine up to its next yield.</summary>
        static void Step(Routine r)
        {
            while (true)
            {
                bool more;
                var top = r.stack.Peek();
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); more = false; r.stack.Clear(); }
                if (!more)
                {
                    if (r.stack.Count > 0) r.stack.Pop();
                    if (r.stack.Count == 0) { routines.Remove(r); r.handle.done = true; return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { r.stack.Push(nested); continue; }
                r.wait = y;
                if (y is WaitForSeconds w) r.resumeAt = Time.time + w.seconds;
                return;
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            timers.Add(new Timer { owner = owner, method = method, at = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            timers.RemoveAll(t => t.owner == (object)owner && (method == null || t.method == method));
        }

        static void RunTimers()
        {
            foreach (var t in timers.ToList())
            {
                if (!timers.Contains(t) || Time.time < t.at) continue;
                if (t.owner.destroyed) { timers.Remove(t); continue; }
                if (t.repeat > 0) t.at += t.repeat; else timers.Remove(t);
                if (t.owner.gameObject.activeInHierarchy) Call(t.owner, t.method);
            }
        }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime = Host.FrameTime;
    }

    /// <summary>Logs to standard error when the environment variable GAME_LOG is 1, else stays silent.</summary>
    public static class Debug
    {
        internal static readonly bool Enabled = Environment.GetEnvironmentVariable("GAME_LOG") == "1";

        public static void Log(object message) { if (Enabled) Console.Error.WriteLine(message); Application.Logged(message); }

        public static void LogException(Exception e) { Log(e); }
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
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone;
        public float progress;
        /// <summary>
        /// A handler added after Finish has run is never called in this stub; Unity calls a handler
        /// registered on an already finished operation at once.
        /// </summary>
        public event Action<AsyncOperation> completed;

        /// <summary>Marks the operation done and raises completed; call it on the main thread.</summary>
        protected internal void Finish()
        {
            isDone = true;
            progress = 1;
            completed?.Invoke(this);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly string sceneName;

        public Scene(string name) { sceneName = name; }

        public string name { get { return sceneName; } }
    }

    /// <summary>
    /// Loads a scene at the start of the next frame, as Unity does: destroys what is not kept with
    /// DontDestroyOnLoad, lets the host fill the scene (Host.SceneLoading) and raises sceneLoaded.
    /// </summary>
    public static class SceneManager
    {
        internal static string activeName = "";
        static string pending;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return new Scene(activeName); }

        /// <summary>
        /// Any name is accepted and loaded at the next frame; Unity logs an error and loads nothing
        /// for a scene that is not in the build settings.
        /// </summary>
        public static void LoadScene(string name) { pending = name; }

        internal static void ProcessPending()
        {
            if (pending == null) return;
            var name = pending;
            pending = null;
            foreach (var go in Host.AllObjects())
                if (go.transform.parent == null && !go.kept) Host.DestroyNow(go);
            activeName = name;
            Host.Guard(() => Host.SceneLoading?.Invoke(name));
            Host.Guard(() => sceneLoaded?.Invoke(new Scene(name), LoadSceneMode.Single));
        }

        internal static void Clear()
        {
            activeName = "";
            pending = null;
            sceneLoaded = null;
        }
    }
}
