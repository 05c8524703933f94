// Stand-in for the Unity engine's player loop and Time. Time is virtual: each frame advances 1/60 s of game time
// (Time.timeScale applies) and nothing sleeps. The player (or a test) calls Engine.Frame / Engine.Run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// Advances by exactly 1/60 s a frame in this stub, as unscaledTime does, unlike Unity,
        /// where it follows the real clock however long frames take.
        /// </summary>
        public static float realtimeSinceStartup { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    public static class Engine
    {
        public const float FrameSeconds = 1f / 60f;

        internal enum Phase
        {
            Fixed,
            Update,
            EndOfFrame
        }

        private class InvokeCall
        {
            public MonoBehaviour target;
            public string method;
            public float time;
        }

        internal static readonly List<GameObject> GameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<InvokeCall> Invokes = new List<InvokeCall>();
        private static readonly List<KeyValuePair<Object, float>> Destroys = new List<KeyValuePair<Object, float>>();
        private static readonly List<Action> FrameStartActions = new List<Action>();
        private static readonly List<MonoBehaviour> Held = new List<MonoBehaviour>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> Methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static int _hold;

        // Runs one frame: Start, FixedUpdate, Update, Invoke, coroutines, animators, LateUpdate, end of frame, destroys.
        public static void Frame()
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = FrameSeconds;
            Time.unscaledTime += FrameSeconds;
            Time.realtimeSinceStartup += FrameSeconds;
            Time.deltaTime = FrameSeconds * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var action in FrameStartActions.ToList())
            {
                FrameStartActions.Remove(action);
                Guard(action);
            }
            StartPending();
            while (Time.fixedDeltaTime > 0f && Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                var delta = Time.deltaTime;
                // Only deltaTime takes the fixed step while FixedUpdate runs; Time.time keeps the
                // frame's value, unlike Unity, where Time.time gives fixedTime inside FixedUpdate.
                Time.fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                CallAll("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
                Resume(Phase.Fixed);
                Time.deltaTime = delta;
            }
            StartPending();
            CallAll("Update");
            foreach (var call in Invokes.Where(i => i.time <= Time.time).ToList())
            {
                Invokes.Remove(call);
                if (call.target) SendMessage(call.target, call.method, null);
            }
            Resume(Phase.Update);
            Animator.Advance(Time.deltaTime);
            Animation.Advance();
            CallAll("LateUpdate");
            Resume(Phase.EndOfFrame);
            foreach (var pair in Destroys.Where(p => p.Value <= Time.time).ToList())
            {
                Destroys.Remove(pair);
                if (pair.Key) pair.Key.DestroyNow();
            }
        }

        // Runs as many frames as make that much unscaled game time.
        public static void Run(float seconds)
        {
            var frames = (int)Math.Ceiling(seconds / FrameSeconds - 1e-4);
            for (var i = 0; i < frames; i++) Frame();
        }

        // The app goes to the background (true) or comes back (false), as a phone sends it.
        public static void Pause(bool paused)
        {
            foreach (var mb in Behaviours.ToList())
            {
                if (mb.live) SendMessage(mb, "OnApplicationPause", paused);
            }
        }

        public static void Quit()
        {
            foreach (var mb in Behaviours.ToList()) SendMessage(mb, "OnApplicationQuit", null);
        }

        // Forgets every object, coroutine and timer and sets the clock back, as a new start of the program.
        public static void Reset()
        {
            foreach (var go in GameObjects.ToList()) go.destroyed = true;
            foreach (var mb in Behaviours) mb.destroyed = true;
            GameObjects.Clear();
            Behaviours.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            Destroys.Clear();
            FrameStartActions.Clear();
            Held.Clear();
            _hold = 0;
            Time.time = Time.deltaTime = Time.unscaledTime = Time.unscaledDeltaTime = Time.realtimeSinceStartup = Time.fixedTime = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            SceneManager.Reset();
            Animator.Reset();
            Animation.Reset();
        }

        internal static void AtNextFrame(Action action)
        {
            FrameStartActions.Add(action);
        }

        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // While held (a clone or a scene being built), new scripts wait for their Awake and OnEnable.
        internal static IDisposable HoldAwake()
        {
            _hold++;
            return new Release();
        }

        private sealed class Release : IDisposable
        {
            public void Dispose()
            {
                if (--_hold > 0) return;
                var held = Held.ToList();
                Held.Clear();
                foreach (var mb in held)
                {
                    if (mb && mb.gameObject.activeInHierarchy) Activate(mb);
                }
            }
        }

        internal static void ComponentAdded(Component component)
        {
            var mb = component as MonoBehaviour;
            if (mb == null) return;
            Behaviours.Add(mb);
            if (_hold > 0) Held.Add(mb);
            else if (mb.gameObject.activeInHierarchy) Activate(mb);
        }

        private static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                SendMessage(mb, "Awake", null);
            }
            if (mb.enabled && mb && mb.gameObject.activeInHierarchy && !mb.live)
            {
                mb.live = true;
                SendMessage(mb, "OnEnable", null);
            }
        }

        private static void Deactivate(MonoBehaviour mb)
        {
            if (!mb.live) return;
            mb.live = false;
            SendMessage(mb, "OnDisable", null);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.awoken || !mb.gameObject.activeInHierarchy || Held.Contains(mb)) return;
            if (mb.enabled) Activate(mb);
            else Deactivate(mb);
        }

        internal static void ActiveChanged(GameObject go, bool active, bool childrenToo = true)
        {
            if (!active) StopCoroutines(c => c.owner.gameObject == go);
            foreach (var mb in go.Components.OfType<MonoBehaviour>().ToList())
            {
                if (Held.Contains(mb)) continue;
                if (active) Activate(mb);
                else Deactivate(mb);
            }
            if (!childrenToo) return;
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.activeSelf) ActiveChanged(child.gameObject, active);
            }
        }

        internal static void BehaviourDestroyed(MonoBehaviour mb)
        {
            Deactivate(mb);
            StopCoroutines(c => c.owner == mb);
            Invokes.RemoveAll(i => i.target == mb);
            if (mb.awoken) SendMessage(mb, "OnDestroy", null);
            Behaviours.Remove(mb);
        }

        internal static void ScheduleDestroy(Object obj, float time)
        {
            Destroys.Add(new KeyValuePair<Object, float>(obj, time));
        }

        private static void StartPending()
        {
            foreach (var mb in Behaviours.ToList())
            {
                if (mb.live && !mb.started && mb)
                {
                    mb.started = true;
                    SendMessage(mb, "Start", null);
                }
            }
        }

        private static void CallAll(string message)
        {
            foreach (var mb in Behaviours.ToList())
            {
                if (mb.live && mb.started && mb) SendMessage(mb, message, null);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (Methods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethod);
            }
            return Methods[key] = found;
        }

        // Calls a script's method by name, as Unity's messages do; an exception is logged and the frame goes on.
        internal static void SendMessage(MonoBehaviour mb, string name, object value)
        {
            var method = FindMethod(mb.GetType(), name, value == null ? 0 : 1) ?? (value == null ? null : FindMethod(mb.GetType(), name, 0));
            if (method == null) return;
            try
            {
                var result = method.Invoke(mb, method.GetParameters().Length == 0 ? null : new[] { value });
                // Any message method that returns IEnumerator becomes a coroutine here, Update
                // included, whereas Unity lets Start be a coroutine but rejects Update as one with
                // an error.
                if (result is IEnumerator routine) StartCoroutine(mb, routine, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(owner, routine, methodName);
            coroutine.Step();
            if (!coroutine.done) Coroutines.Add(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (var c in Coroutines.Where(which).ToList())
            {
                c.Stop();
                Coroutines.Remove(c);
            }
        }

        private static void Resume(Phase phase)
        {
            foreach (var c in Coroutines.ToList())
            {
                if (!c.done && c.Ready(phase)) c.Step();
                if (c.done) Coroutines.Remove(c);
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time)
        {
            Invokes.Add(new InvokeCall { target = target, method = method, time = Time.time + time });
        }

        internal static void CancelInvokes(MonoBehaviour target, string method)
        {
            Invokes.RemoveAll(i => i.target == target && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            return Invokes.Any(i => i.target == target && i.method == method);
        }
    }
}
