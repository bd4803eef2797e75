// Stand-in for the engine's player loop, scene loading, time, input, application and resources:
// the engine can't be had here. Engine itself is the stand-in's own surface for the host: it
// registers scenes, opens one, runs a frame and keeps the lines that the speaker, ads and links print.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<(GameObject target, string method)> animationEvents = new List<(GameObject, string)>();
        internal static string nextScene;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static float fixedTime;

        public static string scene { get; private set; }
        public static bool quit { get; internal set; }
        public static int loads { get; private set; }
        public static readonly List<string> log = new List<string>();

        public static void AddScene(string name, Action build) => scenes[name] = build;

        // Starts afresh: drops every object, kept ones too, and builds the named scene.
        public static void Open(string name)
        {
            destroyQueue.Clear();
            animationEvents.Clear();
            Input.pressed.Clear();
            log.Clear();
            Time.timeScale = 1;
            fixedTime = 0;
            quit = false;
            Build(name, true);
        }

        public static void Print(string line)
        {
            log.Add(line);
            Console.WriteLine(line);
        }

        // The components of a type on the active objects of the scene.
        public static IEnumerable<T> Find<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToList();

        public static void Frame(float seconds)
        {
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            if (Time.deltaTime > 0)
            {
                var due = animationEvents.ToList();
                animationEvents.Clear();
                foreach (var (target, method) in due.Where(e => e.target))
                    Send(target, method);
            }
            Each(false, b =>
            {
                Awake(b);
                if (!b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            });
            for (fixedTime += Time.deltaTime; fixedTime > Time.fixedDeltaTime - 1e-5f; fixedTime -= Time.fixedDeltaTime)
            {
                Each(true, b => Call(b, "FixedUpdate"));
                foreach (var agent in Find<NavMeshAgent>())
                    agent.Step();
                Physics.Step();
            }
            Each(true, b => Call(b, "Update"));

            foreach (var obj in destroyQueue.ToList())
                Remove(obj);
            destroyQueue.Clear();
            if (nextScene != null)
                Build(nextScene, false);
            Input.pressed.Clear();
        }

        static void Build(string name, bool dropKept)
        {
            foreach (var root in objects.Where(o => o.transform.parent == null && (dropKept || !o.kept)).ToList())
                Remove(root);
            scene = name;
            nextScene = null;
            loads++;
            scenes[name]();
        }

        static void Remove(Object obj)
        {
            if (obj is Component part)
            {
                part.gameObject.components.Remove(part);
                part.destroyed = true;
                return;
            }
            var gameObject = (GameObject)obj;
            gameObject.transform.parent = null;
            foreach (var o in gameObject.Tree().ToList())
            {
                objects.Remove(o);
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
            }
        }

        static void Each(bool started, Action<MonoBehaviour> call)
        {
            foreach (var behaviour in Find<MonoBehaviour>())
                if (behaviour.enabled && behaviour.started == started)
                    call(behaviour);
        }

        internal static void Awake(MonoBehaviour behaviour)
        {
            if (!behaviour.awake)
            {
                behaviour.awake = true;
                Call(behaviour, "Awake");
            }
        }

        // Sends a message to every behaviour on the object, as the engine does by name.
        internal static void Send(GameObject target, string method, params object[] args)
        {
            foreach (var behaviour in target.components.OfType<MonoBehaviour>().ToList())
                Call(behaviour, method, args);
        }

        static void Call(MonoBehaviour behaviour, string name, params object[] args)
        {
            var key = (behaviour.GetType(), name);
            if (!methods.TryGetValue(key, out var method))
                methods[key] = method = key.Item1.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : args, null);
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float unscaledDeltaTime;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;
    }

    public enum KeyCode
    {
        Escape
    }

    // A key that the host presses is down and up during the one frame that follows.
    public static class Input
    {
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        public static void Press(KeyCode key) => pressed.Add(key);

        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);

        public static bool GetKeyUp(KeyCode key) => pressed.Contains(key);
    }

    public static class Application
    {
        public static void LoadLevel(string name) => Engine.nextScene = name;

        public static void OpenURL(string url) => Engine.Print("open url: " + url);

        public static void Quit()
        {
            Engine.Print("quit");
            Engine.quit = true;
        }
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // Stand-in only: what the host ships as a resource. A prefab kept here is not in the scene.
        public static void Add(string path, Object asset)
        {
            if (asset is GameObject prefab)
                foreach (var o in prefab.Tree())
                    Engine.objects.Remove(o);
            assets[path] = asset;
        }

        // No sound files ship, so a clip that nothing put here is a blank clip of that name.
        public static T Load<T>(string path) where T : Object
        {
            if (assets.TryGetValue(path, out var asset))
                return (T)asset;
            return typeof(T) == typeof(AudioClip) ? (T)(Object)new AudioClip { name = path.Substring(path.LastIndexOf('/') + 1) } : null;
        }
    }
}
