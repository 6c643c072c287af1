/*
 * Stand-in for the Unity engine's player loop, with the few calls a host makes to drive it
 * (register scenes and assets, set input, step frames, reset). Also Time, Input, Resources,
 * Debug, Application and the SceneManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The host's handle on the engine: a frame is 1/60 s, the fixed step 0.02 s.</summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60, FixedTime = 0.02f;
        internal static double time, fixedTime;
        internal static bool inEndOfFrame, loading;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<(Object target, double time)> timedDestroys = new List<(Object, double)>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Scene> scenes = new List<Scene>();
        internal static Scene activeScene, keptScene, building;
        static List<string> pendingScenes = new List<string>();
        static Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static bool buildingAsset;
        static Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Layer names by index, declared by the host's project settings.</summary>
        public static List<string> layers = new List<string> { "Default" };
        public static bool quitRequested;

        static Engine() { Reset(); }

        /// <summary>Destroys everything and forgets scenes, assets, input, time and settings.</summary>
        public static void Reset()
        {
            foreach (var o in objects) { o.destroyed = true; o.components.ForEach(c => c.destroyed = true); }
            objects.Clear(); destroyQueue.Clear(); timedDestroys.Clear(); coroutines.Clear(); scenes.Clear(); pendingScenes.Clear();
            sceneBuilders.Clear(); resources.Clear();
            layers = new List<string> { "Default" };
            activeScene = building = null;
            keptScene = new Scene("DontDestroyOnLoad");
            time = fixedTime = 0;
            Time.frameCount = 0; Time.time = 0; Time.deltaTime = FrameTime;
            quitRequested = false;
            Input.Reset();
            Physics2D.Reset();
            XInputDotNetPure.GamePad.Reset();
        }

        public static void RegisterScene(string name, Action build) { sceneBuilders[name] = build; }

        /// <summary>What Resources.Load returns for this path.</summary>
        public static void RegisterResource(string path, Object asset) { resources[path] = asset; }

        /// <summary>Builds a prefab: objects made inside are assets, with no lifecycle.</summary>
        public static GameObject Asset(Func<GameObject> build)
        {
            bool was = buildingAsset;
            buildingAsset = true;
            try { return build(); } finally { buildingAsset = was; }
        }

        /// <summary>Live objects of the loaded scenes, in the order they were made.</summary>
        public static IEnumerable<GameObject> LiveObjects() => objects.Where(o => !o.destroyed && o.scene.loaded);

        internal static void Adopt(GameObject go)
        {
            if (buildingAsset) { go.isAsset = true; return; }
            go.scene = building ?? activeScene ?? keptScene;
            go.awake = !loading;
            objects.Add(go);
        }

        internal static void QueueScene(string name)
        {
            if (!sceneBuilders.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not registered");
            pendingScenes.Add(name);
        }

        static void LoadPendingScenes()
        {
            foreach (var name in pendingScenes.ToList())
            {
                pendingScenes.Remove(name);
                var scene = new Scene(name);
                scenes.Add(scene);
                activeScene = activeScene ?? scene;
                building = scene;
                loading = true;
                try { sceneBuilders[name](); } finally { building = null; loading = false; }
                foreach (var root in objects.Where(o => o.scene == scene && o.transform.parent == null).ToList())
                    Wake(root);
            }
        }

        internal static void UnloadScene(Scene scene)
        {
            scene.loaded = false;
            scenes.Remove(scene);
            foreach (var o in objects.Where(o => o.scene == scene && o.transform.parent == null))
                Object.Destroy(o);
        }

        /// <summary>Awake for every component of an active live object not woken before.</summary>
        internal static void Wake(GameObject go)
        {
            if (loading || go.isAsset || go.destroyed || !go.activeInHierarchy) return;
            go.awake = true;
            foreach (var c in go.components.ToList())
            {
                if (c.awake) continue;
                c.awake = true;
                c.OnWake();
                if (c is MonoBehaviour b) Call(b, "Awake");
            }
            foreach (var child in go.transform.children.ToList()) Wake(child.gameObject);
        }

        /// <summary>Plays one frame.</summary>
        public static void Step()
        {
            Time.frameCount++;
            time += FrameTime;
            Time.time = (float)time;
            LoadPendingScenes();
            RunStarts();
            Time.deltaTime = FixedTime;
            while (fixedTime + FixedTime <= time + 1e-9)
            {
                fixedTime += FixedTime;
                Send("FixedUpdate");
                Physics2D.Simulate();
            }
            Time.deltaTime = FrameTime;
            RunStarts();
            Send("Update");
            foreach (var c in Active<Component>()) c.OnFrame();
            RunCoroutines(false);
            foreach (var cam in Active<Camera>().Where(c => c.enabled))
                foreach (var b in cam.gameObject.components.OfType<MonoBehaviour>().ToList())
                    Call(b, "OnRenderImage", cam.source, cam.screen);
            inEndOfFrame = true;
            RunCoroutines(true);
            inEndOfFrame = false;
            DestroyQueued();
        }

        /// <summary>Plays that much game time.</summary>
        public static void Wait(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0 && !quitRequested; i--) Step();
        }

        internal static List<T> Active<T>() =>
            LiveObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToList();

        static void RunStarts()
        {
            List<MonoBehaviour> waiting;
            while ((waiting = Active<MonoBehaviour>().Where(b => !b.started && b.enabled).ToList()).Count > 0)
                foreach (var b in waiting)
                {
                    if (b.started || !b) continue;
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
                }
        }

        static void Send(string message)
        {
            foreach (var b in Active<MonoBehaviour>())
                if (b && b.enabled && b.gameObject.activeInHierarchy && b.started) Call(b, message);
        }

        /// <summary>Sends a physics message to the behaviours of one object.</summary>
        internal static void SendTo(GameObject go, string message, object arg)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
                if (b) Call(b, message, arg);
        }

        /// <summary>Finds a message by name on the most derived type, at any access level.</summary>
        internal static object Call(MonoBehaviour b, string message, params object[] args)
        {
            var key = (b.GetType(), message, args.Length);
            if (!messages.TryGetValue(key, out var method))
            {
                for (Type t = b.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                messages[key] = method;
            }
            try
            {
                return method?.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToList())
            {
                if (!c.owner) c.done = true;
                if (c.done || c.atEndOfFrame != endOfFrame || Time.frameCount < c.readyFrame || time + 1e-6 < c.readyTime) continue;
                c.Advance();
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void DestroyQueued()
        {
            destroyQueue.AddRange(timedDestroys.Where(d => d.time <= time + 1e-6).Select(d => d.target));
            timedDestroys.RemoveAll(d => d.time <= time + 1e-6);
            var queue = destroyQueue.ToList();
            destroyQueue.Clear();
            foreach (var o in queue)
            {
                if (o is GameObject go) DestroyTree(go);
                else if (o is Component c && c)
                {
                    c.gameObject.components.Remove(c);
                    c.destroyed = true;
                }
            }
        }

        static void DestroyTree(GameObject go)
        {
            if (go.destroyed) return;
            go.transform.parent?.children.Remove(go.transform);
            foreach (var child in go.transform.children.ToList()) DestroyTree(child.gameObject);
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
            go.components.Clear();
            objects.Remove(go);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { I, K }

    /// <summary>The gamepad and keyboard: the values the host sets.</summary>
    public static class Input
    {
        static Dictionary<string, float> axes = new Dictionary<string, float>();
        static Dictionary<string, int> held = new Dictionary<string, int>();

        internal static void Reset() { axes.Clear(); held.Clear(); }
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0;
        public static bool GetButton(string name) => held.ContainsKey(name);
        public static bool GetButtonDown(string name) => held.TryGetValue(name, out var frame) && frame == Time.frameCount;
        public static bool GetKey(KeyCode key) => GetButton(key.ToString());

        public static void SetAxis(string name, float value) { axes[name] = Mathf.Clamp(value, -1, 1); }

        /// <summary>Holds a button or key from the next frame on.</summary>
        public static void Press(string name)
        {
            if (!held.ContainsKey(name)) held[name] = Time.frameCount + 1;
        }

        public static void Release(string name) { held.Remove(name); }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object =>
            Engine.resources.TryGetValue(path, out var asset) ? asset as T : null;
    }

    public class AsyncOperation { }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.WriteLine(e.GetType().Name + ": " + e.Message); }
    }

    public static class Application
    {
        public static string persistentDataPath { get; set; } = ".";
        public static void Quit() { Engine.quitRequested = true; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public class Scene
    {
        internal bool loaded = true;
        public string name { get; }
        internal Scene(string name) { this.name = name; }
        public bool isLoaded => loaded;
    }

    /// <summary>Scenes are built from the host's builders at the start of the next frame.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single) { Engine.QueueScene(name); }

        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Engine.QueueScene(name);
            return new AsyncOperation();
        }

        public static bool UnloadScene(string name)
        {
            var scene = Engine.scenes.FirstOrDefault(s => s.name == name);
            if (scene != null) Engine.UnloadScene(scene);
            return scene != null;
        }

        public static Scene GetActiveScene() => Engine.activeScene;

        /// <summary>The loaded scene of that name, else one that is not loaded.</summary>
        public static Scene GetSceneByName(string name) =>
            Engine.scenes.FirstOrDefault(s => s.name == name) ?? new Scene(name) { loaded = false };
    }
}
