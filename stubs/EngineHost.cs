// Stand-in for the Unity engine's player loop and host services (UnityEngine): scene loading, the
// frame loop with coroutines and a main-thread SynchronizationContext, input, time, logging and
// PlayerPrefs. The start (example/) drives it as the engine would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.Json;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine: the start registers a builder per scene, loads one, feeds the
    /// pointer and runs frames in real time.
    /// </summary>
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(float at, Object target)> destroyQueue = new List<(float, Object)>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly FrameContext context = new FrameContext();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static float lastFrame;
        internal static bool building;
        internal static string activeScene, pendingScene;
        internal static int frameCount;

        internal static float Now => (float)clock.Elapsed.TotalSeconds;

        public static void RegisterScene(string name, Action build) => builders[name] = build;

        /// <summary>
        /// Loads the scene at once in place of whatever ran before; PlayerPrefs stay, as on a device.
        /// </summary>
        public static void Start(string scene)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            context.Take();
            Load(scene);
        }

        public static void MovePointer(Vector3 screenPosition) => Input.mousePosition = screenPosition;

        public static void ReleaseMouseButton() => Input.releasePending = true;

        /// <summary>Runs frames for the given real time, and at least the given number of them.</summary>
        public static void Run(float seconds, int minimumFrames = 1)
        {
            float end = Now + seconds;
            for (int frame = 0; frame < minimumFrames || Now < end; frame++)
                Frame();
        }

        static void Frame()
        {
            Thread.Sleep(10);
            SynchronizationContext.SetSynchronizationContext(context);
            frameCount++;
            Time.deltaTime = Now - lastFrame;
            lastFrame = Now;
            Input.released = Input.releasePending;
            Input.releasePending = false;

            MonoBehaviour[] scripts = objects.ToArray().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray();
            foreach (MonoBehaviour script in scripts)
            {
                if (script.on && !script.started)
                {
                    script.started = true;
                    script.Call("Start");
                }
            }
            foreach (MonoBehaviour script in scripts)
            {
                if (script.on && script.started)
                    script.Call("Update");
            }
            foreach (Routine routine in routines.ToArray())
                routine.Step();
            foreach ((SendOrPostCallback callback, object state) in context.Take())
            {
                try
                {
                    callback(state);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
            DG.Tweening.DOTween.Step(Time.deltaTime);
            foreach (var entry in destroyQueue.Where(d => d.at <= Now).ToArray())
            {
                destroyQueue.Remove(entry);
                if (entry.target != null)
                    entry.target.DestroyNow();
            }
            if (pendingScene != null)
                Load(pendingScene);
        }

        /// <summary>
        /// Destroys every object of the old scene, builds the new one, then wakes it whole, so the
        /// fields the scene sets are there for Awake.
        /// </summary>
        static void Load(string scene)
        {
            pendingScene = null;
            foreach (GameObject go in objects.Where(go => go.transform.parent == null).ToArray())
                go.DestroyNow();
            destroyQueue.Clear();
            routines.Clear();
            DG.Tweening.DOTween.Clear();
            activeScene = scene;
            building = true;
            try
            {
                builders[scene]();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in objects.Where(go => go.transform.parent == null).ToArray())
                go.Activate();
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            routine.Advance();
            return new Coroutine();
        }

        sealed class Routine
        {
            internal MonoBehaviour owner;
            internal IEnumerator body;
            float resumeAt;
            int lastFrame;

            internal void Step()
            {
                if (owner == null || !owner.gameObject.activeInHierarchy)
                    routines.Remove(this);
                else if (frameCount > lastFrame && Now >= resumeAt)
                    Advance();
            }

            internal void Advance()
            {
                lastFrame = frameCount;
                bool more;
                try
                {
                    more = body.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    more = false;
                }
                if (!more)
                    routines.Remove(this);
                else
                    resumeAt = body.Current is YieldInstruction wait ? Now + wait.seconds : 0f;
            }
        }

        /// <summary>Posts run in the next frame, on the frame loop, as Unity's context does.</summary>
        sealed class FrameContext : SynchronizationContext
        {
            List<(SendOrPostCallback, object)> queue = new List<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state)
            {
                lock (this)
                    queue.Add((d, state));
            }

            internal List<(SendOrPostCallback, object)> Take()
            {
                lock (this)
                {
                    var taken = queue;
                    queue = new List<(SendOrPostCallback, object)>();
                    return taken;
                }
            }
        }
    }

    public static class Time
    {
        public static int frameCount => EngineHost.frameCount;
        /// <summary>
        /// Reads the clock on every call, so in this stub the value moves on within a frame;
        /// Unity's Time.time stays at the time the current frame began.
        /// </summary>
        public static float time => EngineHost.Now;
        public static float deltaTime { get; internal set; }
    }

    /// <summary>The pointer as the start feeds it; there are no touches.</summary>
    public static class Input
    {
        internal static bool releasePending, released;

        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// Always zero in this stub, unlike Unity, which counts the touches currently on the
        /// screen.
        /// </summary>
        public static int touchCount => 0;

        public static bool GetMouseButtonUp(int button) => button == 0 && released;

        public static Touch GetTouch(int index) => throw new ArgumentOutOfRangeException(nameof(index));
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>Logs to standard output.</summary>
    public static class Debug
    {
        /// <summary>
        /// The context argument is ignored in this stub; Unity uses it to highlight that object
        /// when the message is selected in the Editor's console.
        /// </summary>
        public static void Log(object message, Object context = null) => Console.WriteLine(message);

        public static void LogWarning(object message, Object context = null) => Console.WriteLine("Warning: " + message);

        public static void LogError(object message, Object context = null) => Console.WriteLine("Error: " + message);
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this dictionary and are lost when the process ends, unlike Unity,
        /// which saves PlayerPrefs to storage on the device.
        /// </summary>
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static void SetInt(string key, int value) => values[key] = value;

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out int value) ? value : defaultValue;
    }

    /// <summary>Hands on to System.Text.Json, public fields included.</summary>
    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json also fills public properties, which Unity's JsonUtility skips.
        /// </summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => generator.Next(minInclusive, maxExclusive);
    }
}
