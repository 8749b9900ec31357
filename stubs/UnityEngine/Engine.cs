// Stand-in for the Unity engine's frame loop and scene loading (not the engine): the host registers scene
// builders and runs one frame at a time; messages are found by name, as the engine sends them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame advances time by this fixed step times timeScale, where Unity measures the
        /// real length of each frame.
        /// </summary>
        public const float step = 1f / 60f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        static readonly List<Pending> coroutines = new List<Pending>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string activeScene = "", pendingScene;
        static int frame;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>A due call: an Invoke by name, or a coroutine waiting to resume.</summary>
        internal class Pending
        {
            public readonly MonoBehaviour target;
            public readonly string method;
            public readonly IEnumerator routine;
            public float time;
            public int frame;
            public Pending(MonoBehaviour target, string method, float time) { this.target = target; this.method = method; this.time = time; }
            public Pending(MonoBehaviour target, IEnumerator routine) { this.target = target; this.routine = routine; }
            public bool Due => Engine.frame >= frame && Time.time >= time;
        }

        public static IReadOnlyList<GameObject> Objects => objects;

        public static void AddScene(string name, Action build) => scenes[name] = build;

        /// <summary>Clears everything global: objects, calls, time, gravity, input and PlayerPrefs.</summary>
        public static void Reset()
        {
            objects.Clear(); invokes.Clear(); coroutines.Clear();
            activeScene = ""; pendingScene = null; frame = 0;
            Time.time = 0; Time.deltaTime = 0; Time.timeScale = 1;
            Physics.gravity = new Vector3(0, -9.81f, 0);
            Input.Reset();
            PlayerPrefs.DeleteAll();
            Application.Reset();
        }

        static IEnumerable<MonoBehaviour> Running() =>
            objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(s => s.enabled && s.gameObject.activeInHierarchy).ToList();

        /// <summary>One frame: Start, FixedUpdate, Update, the due Invokes and coroutines, LateUpdate; then a pending scene loads.</summary>
        public static void Frame()
        {
            frame++;
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var s in Running().Where(s => !s.started))
            {
                s.started = true;
                Call(s, "Start");
            }
            // FixedUpdate runs exactly once per frame in this stub, while Unity runs it zero or
            // more times per frame to keep its own fixed step.
            foreach (var s in Running()) Call(s, "FixedUpdate");
            foreach (var s in Running()) Call(s, "Update");
            foreach (var p in invokes.Where(p => p.Due).OrderBy(p => p.time).ToList())
                if (invokes.Remove(p)) Call(p.target, p.method);
            foreach (var p in coroutines.Where(p => p.Due).ToList())
                if (coroutines.Remove(p)) Step(p);
            foreach (var s in Running()) Call(s, "LateUpdate");
            Input.EndFrame();
            if (pendingScene != null) Load();
        }

        static void Load()
        {
            string name = pendingScene;
            pendingScene = null;
            if (!scenes.TryGetValue(name, out var build))
            {
                Console.WriteLine($"Scene '{name}' couldn't be loaded: no builder registered");
                return;
            }
            objects.Clear(); invokes.Clear(); coroutines.Clear();
            activeScene = name;
            build();
            var scripts = objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (var s in scripts) Deserialize(s);
            foreach (var s in scripts.Where(s => s.gameObject.activeInHierarchy)) Call(s, "Awake");
        }

        /// <summary>What scene loading gives a script: null public arrays become empty, null public strings "".</summary>
        static void Deserialize(MonoBehaviour s)
        {
            foreach (var f in s.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.GetValue(s) != null) continue;
                if (f.FieldType.IsArray) f.SetValue(s, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType == typeof(string)) f.SetValue(s, "");
            }
        }

        /// <summary>Calls a script's method by name, public or not; an exception is printed and the frame goes on.</summary>
        public static void Call(MonoBehaviour target, string method, object arg = null)
        {
            var key = (target.GetType(), method, arg == null ? 0 : 1);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = key.Item1.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == key.Item3);
            if (m == null) return;
            try { m.Invoke(target, arg == null ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Log(target, method, e.InnerException); }
        }

        internal static void Step(Pending p)
        {
            try
            {
                if (!p.routine.MoveNext()) return;
            }
            catch (Exception e)
            {
                Log(p.target, p.routine.GetType().Name, e);
                return;
            }
            p.frame = frame + 1;
            p.time = Time.time + (p.routine.Current is WaitForSeconds w ? w.seconds : 0);
            coroutines.Add(p);
        }

        static void Log(MonoBehaviour target, string method, Exception e) =>
            Console.WriteLine($"{e.GetType().Name} in {target.GetType().Name}.{method}: {e.Message}");
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory and Engine.Reset clears them, whereas Unity's PlayerPrefs are
        /// saved between runs.
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static void SetInt(string key, int value) => values[key] = value;
        public static int GetInt(string key) => values.TryGetValue(key, out var v) && v is int i ? i : 0;
        public static void SetString(string key, string value) => values[key] = value;
        public static string GetString(string key) => values.TryGetValue(key, out var v) && v is string s ? s : "";
        public static void DeleteAll() => values.Clear();
    }

    public static class Application
    {
        /// <summary>Raised by Quit: the host ends.</summary>
        public static event Action quitting;
        /// <summary>
        /// This only raises quitting; unlike Unity, nothing shuts down, so the host stops by
        /// watching the event.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
        internal static void Reset() => quitting = null;
    }
}
