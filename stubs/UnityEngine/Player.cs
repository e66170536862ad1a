// Part of the stand-in for the Unity engine: the player that runs frames (time, script messages,
// coroutines, Invoke, Destroy, scene loads). Player is the one class here that Unity does not have:
// only hosts and tests call it, to run frames, to set what the device reports and to start afresh.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Player
    {
        // What the device and the host's app report; Reset restores these defaults.
        public static string StreamingAssetsPath;
        public static string ResourcesPath;
        public static string DeviceModel;
        public static string OperatingSystem;
        public static bool CameraAuthorized;
        public static Touch[] Touches;
        public static Quaternion GyroAttitude;
        /// <summary>Receives each Call made on the Android activity: method name and arguments.</summary>
        public static Action<string, object[]> ActivityCall;

        /// <summary>Raised by Reset, so stand-ins that keep device state start afresh.</summary>
        public static event Action Cleared;

        private sealed class Invocation
        {
            public MonoBehaviour Target;
            public string Method;
            public float Due;
            public float Repeat;
            public int Frame;
        }

        private static readonly List<Invocation> Invokes = new List<Invocation>();
        private static readonly List<KeyValuePair<Object, float>> Destroys = new List<KeyValuePair<Object, float>>();
        private static string _sceneToLoad;
        private static float _fixedTime;

        static Player() { Reset(); }

        /// <summary>Ends every object without messages and restores the engine's state.</summary>
        public static void Reset()
        {
            foreach (var g in SceneState.Objects.ToList()) SceneState.DestroyNow(g, false);
            SceneState.Objects.Clear();
            SceneState.Behaviours.Clear();
            Coroutines.All.Clear();
            Invokes.Clear();
            Destroys.Clear();
            _sceneToLoad = null;
            _fixedTime = 0;
            Time.Reset();
            Screen.width = 720;
            Screen.height = 1280;
            Screen.fullScreen = true;
            Screen.currentResolution = new Resolution { width = 720, height = 1280 };
            StreamingAssetsPath = System.IO.Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
            ResourcesPath = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
            DeviceModel = "Stand-in Phone";
            OperatingSystem = "Android OS 7.1.1 / API-25";
            CameraAuthorized = true;
            Touches = new Touch[0];
            GyroAttitude = Quaternion.identity;
            Input.gyro.enabled = false;
            ActivityCall = null;
            Application.ClearLogListeners();
            SceneManager.ClearListeners();
            Random.InitState(0);
            Resources.ResetStatics();
            Cleared?.Invoke();
        }

        /// <summary>Runs one frame of dt real seconds.</summary>
        public static void Step(float dt = 1f / 30f)
        {
            Time.Advance(dt);
            ForEachBehaviour(mb => !mb._started, mb =>
            {
                mb._started = true;
                Messages.Send(mb, "Start");
            });
            // Unlike Unity, no maximumDeltaTime caps this loop, so one long frame runs every fixed
            // step it covers.
            while (Time.timeScale > 0 && _fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                _fixedTime += Time.fixedDeltaTime;
                ForEachBehaviour(mb => mb._started, mb => Messages.Send(mb, "FixedUpdate"));
            }
            ForEachBehaviour(mb => mb._started, mb => Messages.Send(mb, "Update"));
            RunInvokes();
            Coroutines.Resume(false);
            ForEachBehaviour(mb => mb._started, mb => Messages.Send(mb, "LateUpdate"));
            foreach (var cam in Object.FindObjectsOfType<Camera>().Where(c => c.enabled))
            {
                // The source is a new blank texture of the screen's size and the destination is
                // null, not the camera's rendered image as in Unity.
                var src = new RenderTexture(Screen.width, Screen.height, 24);
                foreach (var mb in cam.gameObject._components.OfType<MonoBehaviour>().ToList())
                    if (mb._enabled && mb._started && !mb._destroyed) Messages.Send(mb, "OnRenderImage", src, null);
            }
            // OnGUI runs once a frame here, while Unity calls it several times per frame, once for
            // each GUI event such as layout and repaint.
            ForEachBehaviour(mb => mb._started, mb => Messages.Send(mb, "OnGUI"));
            Coroutines.Resume(true);
            // Delayed destroys end here, after rendering and OnGUI, whereas Unity finishes
            // destruction before rendering.
            foreach (var d in Destroys.Where(d => d.Value <= Time.time).ToList())
            {
                Destroys.Remove(d);
                if (d.Key) SceneState.DestroyNow(d.Key, true);
            }
            if (_sceneToLoad != null)
            {
                string name = _sceneToLoad;
                _sceneToLoad = null;
                // Step ends every root object and creates nothing from the named scene before
                // raising sceneLoaded, while Unity loads that scene's objects first.
                foreach (var g in SceneState.Objects.Where(g => g.transform.parent == null).ToList()) SceneState.DestroyNow(g, true);
                SceneManager.RaiseLoaded(name);
            }
        }

        /// <summary>Runs frames of dt real seconds until about that much time has passed.</summary>
        public static void Run(float seconds, float dt = 1f / 30f)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / dt));
            for (int i = 0; i < frames; i++) Step(dt);
        }

        private static void ForEachBehaviour(Func<MonoBehaviour, bool> when, Action<MonoBehaviour> act)
        {
            foreach (var mb in SceneState.Behaviours.ToList())
                if (!mb._destroyed && mb._enabled && mb._awoken && mb._gameObject.Live && when(mb)) act(mb);
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void LoadScene(string name) { _sceneToLoad = name; }

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            Invokes.Add(new Invocation { Target = target, Method = method, Due = Time.time + time, Repeat = repeat, Frame = Time.frameCount });
        }

        internal static void CancelInvokes(MonoBehaviour target, string method)
        {
            Invokes.RemoveAll(i => i.Target == (object)target && (method == null || i.Method == method));
        }

        private static void RunInvokes()
        {
            foreach (var i in Invokes.Where(i => i.Due <= Time.time && i.Frame < Time.frameCount).OrderBy(i => i.Due).ToList())
            {
                if (!Invokes.Contains(i)) continue;
                if (i.Repeat > 0) i.Due += i.Repeat;
                else Invokes.Remove(i);
                if (i.Target._destroyed) continue;
                var m = Messages.Find(i.Target.GetType(), i.Method, 0);
                if (m != null) Messages.Call(i.Target, m, null);
                else Debug.LogError("Trying to Invoke method: " + i.Target.GetType().Name + "." + i.Method + " couldn't be called.");
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Reset()
        {
            deltaTime = time = realtimeSinceStartup = 0;
            frameCount = 0;
            timeScale = 1;
            fixedDeltaTime = 0.02f;
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            // Unlike Unity, deltaTime is not capped by maximumDeltaTime, so a long dt passes into
            // time changed only by timeScale.
            deltaTime = dt * timeScale;
            time += deltaTime;
            realtimeSinceStartup += dt;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Root;
        internal string MethodName;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object Waiting;
        internal float ResumeAt;
        internal int YieldFrame;
        internal bool YieldedAtEndOfFrame;
        internal bool Done;
    }

    /// <summary>Runs coroutines the way the player does: each yield waits for what it names.</summary>
    internal static class Coroutines
    {
        internal static readonly List<Coroutine> All = new List<Coroutine>();
        /// <summary>True while end-of-frame coroutines run, after rendering: the screen can be read.</summary>
        internal static bool AtEndOfFrame;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner._gameObject.Live)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { Owner = owner, Root = routine, MethodName = methodName };
            c.Stack.Push(routine);
            All.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in All.Where(c => c.Owner == (object)owner && which(c)).ToList())
            {
                c.Done = true;
                All.Remove(c);
            }
        }

        private static bool Ready(Coroutine c, bool endOfFrame)
        {
            bool later = c.YieldFrame < Time.frameCount || (endOfFrame && !c.YieldedAtEndOfFrame);
            switch (c.Waiting)
            {
                case WaitForEndOfFrame _:
                    return endOfFrame && later;
                case WaitForSeconds _:
                    return !endOfFrame && c.YieldFrame < Time.frameCount && Time.time >= c.ResumeAt;
                case AsyncOperation op:
                    return !endOfFrame && c.YieldFrame < Time.frameCount && op.isDone;
                case CustomYieldInstruction custom:
                    return !endOfFrame && c.YieldFrame < Time.frameCount && !custom.keepWaiting;
                case Coroutine other:
                    return !endOfFrame && other.Done;
                default:
                    return !endOfFrame && c.YieldFrame < Time.frameCount;
            }
        }

        internal static void Resume(bool endOfFrame)
        {
            AtEndOfFrame = endOfFrame;
            foreach (var c in All.ToList())
                if (!c.Done && Ready(c, endOfFrame)) Advance(c);
            AtEndOfFrame = false;
        }

        private static void Advance(Coroutine c)
        {
            while (!c.Done)
            {
                IEnumerator top = c.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    moved = false;
                    c.Stack.Clear();
                }
                if (c.Done) return;
                if (!moved)
                {
                    if (c.Stack.Count > 0) c.Stack.Pop();
                    if (c.Stack.Count == 0)
                    {
                        c.Done = true;
                        All.Remove(c);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    c.Stack.Push(nested);
                    continue;
                }
                c.Waiting = y;
                c.YieldFrame = Time.frameCount;
                c.YieldedAtEndOfFrame = AtEndOfFrame;
                if (y is WaitForSeconds w) c.ResumeAt = Time.time + w.m_Seconds;
                return;
            }
        }
    }
}
