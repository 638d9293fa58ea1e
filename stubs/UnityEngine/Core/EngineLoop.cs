// The stand-in engine's frame loop: the one public entry through which the start and the tests drive the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Runs the engine's frames: Start before the first Update, FixedUpdate, Update, coroutines, Invoke timers,
    /// LateUpdate, OnGUI for each key pressed (Event.current a KeyDown), end-of-frame coroutines, then end-of-frame
    /// destroys. Awake/OnEnable run on AddComponent and activation, as the engine does. Scenes are filled by
    /// <see cref="SceneBuilders"/>; Resources returns the assets of <see cref="Assets"/> (or blank art placeholders).
    /// </summary>
    public static class EngineLoop
    {
        /// <summary>Code that fills a scene when it loads, by scene name; what it creates belongs to that scene.</summary>
        public static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();
        /// <summary>Scene names by build index (the build settings), for loads by index.</summary>
        public static readonly List<string> BuildScenes = new List<string>();
        /// <summary>Assets Resources.Load and asset bundles return, by path under Resources (no extension) or asset name.</summary>
        public static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();
        /// <summary>Raised for every Debug message with its text, stack trace and level, so tests can read what was logged.</summary>
        public static event Application.LogCallback Logged;
        /// <summary>True once Application.Quit was called.</summary>
        public static bool QuitRequested { get; internal set; }

        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<ScriptableObject> scriptableObjects = new List<ScriptableObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<(Object obj, float time)> delayedDestroys = new List<(Object, float)>();
        static readonly List<Behaviour> startQueue = new List<Behaviour>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        internal static int deferAwake;
        static bool quitSent;
        static readonly Dictionary<Type, int> executionOrder = new Dictionary<Type, int>();

        class Invocation { public MonoBehaviour owner; public string method; public float time, rate; }

        #region Frames
        /// <summary>Runs one frame and advances Time by deltaTime (scaled by Time.timeScale).</summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            Time.BeginFrame(deltaTime);
            SceneManager.ProcessPending();
            RunStarts();
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.BeginFixed();
                foreach (var b in Live()) Messages.Call(b, "FixedUpdate");
                Resume(Coroutine.Wait.Fixed);
                Time.EndFixed();
            }
            RunStarts();
            foreach (var b in Live()) Messages.Call(b, "Update");
            RunInvokes();
            Resume(Coroutine.Wait.Frame);
            foreach (var b in Live()) Messages.Call(b, "LateUpdate");
            foreach (KeyCode key in Input.KeysDown().ToArray())
            {
                Event.current = new Event { type = EventType.KeyDown, keyCode = key };
                foreach (var b in Live()) Messages.Call(b, "OnGUI");
            }
            Resume(Coroutine.Wait.EndOfFrame);
            foreach (var d in delayedDestroys.Where(d => d.time <= Time.time).ToArray()) { delayedDestroys.Remove(d); Object.Destroy(d.obj); }
            FlushDestroys();
            if (QuitRequested) SendQuit();
        }

        /// <summary>Steps until Application.Quit is called or maxFrames ran; returns the frames run.</summary>
        public static int Run(int maxFrames, float deltaTime = 1f / 60f)
        {
            int n = 0;
            while (n < maxFrames && !QuitRequested) { Step(deltaTime); n++; }
            if (QuitRequested) SendQuit();
            return n;
        }

        /// <summary>Makes a prefab: a GameObject outside every scene whose scripts never wake (build fills it; objects made
        /// during build belong to it until parented). Instantiate gives live copies.</summary>
        public static GameObject CreatePrefab(string name, Action<GameObject> build = null)
        {
            int saved = SceneManager.buildingHandle;
            SceneManager.buildingHandle = SceneManager.AssetHandle;
            try { var go = new GameObject(name); build?.Invoke(go); return go; }
            finally { SceneManager.buildingHandle = saved; }
        }

        /// <summary>Makes a ScriptableObject asset as the engine loads one: fill sets its serialized fields, then Awake and
        /// OnEnable run.</summary>
        public static T CreateAsset<T>(Action<T> fill = null) where T : ScriptableObject
        {
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            fill?.Invoke(asset);
            asset.Created();
            return asset;
        }

        /// <summary>Sends OnApplicationFocus(focused) to the live scripts, as when the window gains or loses focus.</summary>
        public static void SetFocus(bool focused)
        {
            foreach (var b in behaviours.ToArray()) if (b.live && Object.Alive(b)) Messages.Call(b, "OnApplicationFocus", focused);
        }

        /// <summary>Sends OnApplicationQuit once to every script, at the end of the frame in which Application.Quit was called.</summary>
        static void SendQuit()
        {
            if (quitSent) return;
            quitSent = true;
            foreach (var b in behaviours.ToArray()) if (Object.Alive(b)) Messages.Call(b, "OnApplicationQuit");
        }

        /// <summary>Destroys everything, unloads all scenes, clears the registries and resets Time: a fresh engine
        /// with one empty active scene ("Untitled").</summary>
        public static void Reset()
        {
            foreach (var go in gameObjects.ToArray()) if (go.transform.parent == null) go.DestroyNow();
            foreach (var so in scriptableObjects.ToArray()) so.DestroyNow();
            gameObjects.Clear(); scriptableObjects.Clear(); behaviours.Clear(); coroutines.Clear(); destroyQueue.Clear();
            delayedDestroys.Clear(); startQueue.Clear(); invokes.Clear(); deferAwake = 0;
            SceneBuilders.Clear(); BuildScenes.Clear(); Assets.Clear(); Logged = null; QuitRequested = quitSent = false;
            Application.Reset();
            Time.Reset();
            Random.InitState(Environment.TickCount);
            SceneManager.Reset();
            AssetBundle.Reset();
            Input.Reset();
            Resetting?.Invoke();
        }

        /// <summary>Raised at the end of Reset, so the outside libraries' stand-ins start clean with the engine.</summary>
        public static event Action Resetting;

        static IEnumerable<Behaviour> Live() => behaviours.ToArray().Where(b => b.live && b.started && Object.Alive(b));

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                var batch = startQueue.ToArray(); startQueue.Clear();
                foreach (var b in batch)
                {
                    if (!Object.Alive(b) || !b.live || b.started) continue;
                    b.started = true;
                    if (Messages.Call(b, "Start") is System.Collections.IEnumerator r && b is MonoBehaviour mb) mb.StartCoroutine(r);
                }
            }
        }

        static void Resume(Coroutine.Wait phase)
        {
            foreach (var c in coroutines.ToArray()) if (c.Ready(phase)) c.Advance();
        }

        internal static void FlushDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                var batch = destroyQueue.ToArray(); destroyQueue.Clear();
                foreach (var o in batch) if (Object.Alive(o)) o.DestroyNow();
            }
        }
        internal static void DestroyLater(Object o, float time) => delayedDestroys.Add((o, time));
        #endregion

        #region Invoke
        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate) =>
            invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + delay, rate = rate });
        internal static void CancelInvoke(MonoBehaviour owner, string method) => invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (!Object.Alive(i.owner)) { invokes.Remove(i); continue; }
                if (i.time > Time.time || !invokes.Contains(i)) continue;
                if (i.rate > 0f) i.time += i.rate; else invokes.Remove(i);
                Messages.Send(i.owner, i.method, null);
            }
        }
        #endregion

        #region Lifecycle of components
        static int Order(Behaviour b)
        {
            var t = b.GetType();
            if (!executionOrder.TryGetValue(t, out int o)) executionOrder[t] = o = t.GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0;
            return o;
        }
        /// <summary>Adds a behaviour to the frame's list, after those of lower or equal DefaultExecutionOrder.</summary>
        internal static void Register(Behaviour b)
        {
            int order = Order(b), i = behaviours.Count;
            while (i > 0 && Order(behaviours[i - 1]) > order) i--;
            behaviours.Insert(i, b);
        }

        /// <summary>Brings the behaviours of an object and its children (or only one) in line with their activity:
        /// Awake on first activation, OnEnable/OnDisable on changes; coroutines stop when the object goes inactive.</summary>
        internal static void Refresh(GameObject go, Component only = null)
        {
            if (!Object.Alive(go)) return;
            bool active = go.activeInHierarchy;
            foreach (var c in only != null ? new[] { only } : go.components.ToArray())
            {
                if (!(c is Behaviour b) || !Object.Alive(b)) continue;
                if (active && !b.awoken && deferAwake == 0)
                {
                    b.awoken = true;
                    Messages.Call(b, "Awake");
                    if (!Object.Alive(b) || !go.activeInHierarchy) continue;
                }
                bool should = go.activeInHierarchy && b.enabledValue && b.awoken;
                if (should && !b.live)
                {
                    b.live = true;
                    Messages.Call(b, "OnEnable");
                    if (!b.started) startQueue.Add(b);
                }
                else if (!should && b.live) { b.live = false; Messages.Call(b, "OnDisable"); }
                if (!go.activeInHierarchy && b is MonoBehaviour mb) mb.StopAllCoroutines();
            }
            if (only == null) foreach (var child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        /// <summary>Runs the Awake/OnEnable that were held back while an object or scene was being built.</summary>
        internal static void Activate(GameObject go) => Refresh(go);

        /// <summary>OnDisable for the live behaviours of one object that is being destroyed.</summary>
        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is Behaviour b && b.live) { b.live = false; Messages.Call(b, "OnDisable"); }
        }

        /// <summary>Takes a component out of the engine: OnDisable, OnDestroy (if it woke), timers and coroutines.</summary>
        internal static void Detach(Component c)
        {
            if (!(c is Behaviour b)) return;
            if (b.live) { b.live = false; Messages.Call(b, "OnDisable"); }
            if (b is MonoBehaviour mb) { mb.StopAllCoroutines(); CancelInvoke(mb, null); }
            if (b.awoken) Messages.Call(b, "OnDestroy");
            behaviours.Remove(b);
        }
        #endregion

        internal static void RaiseLogged(string message, string stack, LogType type) => Logged?.Invoke(message, stack, type);
    }
}
