// Stand-in for UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode) and AsyncOperation.
// Scenes are not read from files: the builder registered in EngineLoop.SceneBuilders under a scene's name fills it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>A load or unload that completes over the following frames (activation held at 0.9 while not allowed).</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal Action work;
        bool done, allow = true;
        public float progress { get; internal set; }
        public bool isDone => done;
        public bool allowSceneActivation { get => allow; set => allow = value; }

        /// <summary>Advances the operation by one frame; returns true when it has finished.</summary>
        internal bool Tick()
        {
            if (done) return true;
            // The first tick moves progress straight from 0 to 0.9, unlike Unity, where progress
            // rises step by step while the scene data loads.
            if (progress < 0.9f) { progress = 0.9f; return false; }
            if (!allow) return false;
            work?.Invoke();
            progress = 1f; done = true;
            return true;
        }
        /// <summary>Completes the operation at once (for synchronous loads/unloads).</summary>
        internal void Finish() { progress = 0.9f; bool a = allow; allow = true; Tick(); allow = a; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }
    /// <summary>
    /// Only None is declared here, while Unity's enum also has UnloadAllEmbeddedSceneObjects.
    /// </summary>
    public enum UnloadSceneOptions { None }

    public struct Scene : IEquatable<Scene>
    {
        readonly int h;
        internal Scene(int handle) { h = handle; }
        internal SceneManager.Data data => SceneManager.Get(h);
        public int handle => h;
        public string name => data?.name;
        /// <summary>
        /// The path is always built from the name under Assets/Scenes, whereas Unity gives the
        /// scene asset's real path.
        /// </summary>
        public string path => data == null ? null : "Assets/Scenes/" + data.name + ".unity";
        public bool isLoaded => data != null && data.isLoaded;
        public bool IsValid() => data != null;
        public GameObject[] GetRootGameObjects() { int me = h; return EngineLoop.gameObjects.Where(g => g.transform.parent == null && g.sceneHandle == me).ToArray(); }
        public void GetRootGameObjects(List<GameObject> roots) { roots.Clear(); roots.AddRange(GetRootGameObjects()); }
        public static bool operator ==(Scene a, Scene b) => a.h == b.h;
        public static bool operator !=(Scene a, Scene b) => a.h != b.h;
        public bool Equals(Scene o) => h == o.h;
        public override bool Equals(object o) => o is Scene s && s.h == h;
        public override int GetHashCode() => h;
    }

    public static class SceneManager
    {
        internal class Data { public int handle; public string name; public bool isLoaded; }
        internal const int DontDestroyHandle = -1, AssetHandle = -2;
        static readonly List<Data> scenes = new List<Data>();
        static readonly List<AsyncOperation> pending = new List<AsyncOperation>();
        static int nextHandle = 1, activeHandle;
        internal static int buildingHandle;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        internal static Data Get(int h) => h == DontDestroyHandle ? dontDestroy : scenes.FirstOrDefault(s => s.handle == h);
        static readonly Data dontDestroy = new Data { handle = DontDestroyHandle, name = "DontDestroyOnLoad", isLoaded = true };
        /// <summary>The scene new objects go to: the one being built, else the active one.</summary>
        internal static int CreationHandle => buildingHandle != 0 ? buildingHandle : activeHandle;

        public static Scene GetActiveScene() => new Scene(activeHandle);
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded || scene.handle == DontDestroyHandle) return false;
            var old = GetActiveScene();
            activeHandle = scene.handle;
            if (old != scene) activeSceneChanged?.Invoke(old, scene);
            return true;
        }
        public static Scene GetSceneByName(string name) => new Scene(scenes.FirstOrDefault(s => s.name == name || s.name == System.IO.Path.GetFileNameWithoutExtension(name))?.handle ?? 0);

        static string NameOf(int index)
        {
            if (index < 0 || index >= EngineLoop.BuildScenes.Count) throw new ArgumentException($"Scene with build index {index} is not in EngineLoop.BuildScenes.");
            return EngineLoop.BuildScenes[index];
        }

        /// <summary>Loads at the start of the next frame, as the engine does.</summary>
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) { var op = LoadSceneAsync(sceneName, mode); op.progress = 0.9f; }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadScene(NameOf(sceneBuildIndex), mode);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            op.work = () => Load(System.IO.Path.GetFileNameWithoutExtension(sceneName), mode);
            pending.Add(op);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(Scene scene) => UnloadSceneAsync(scene, UnloadSceneOptions.None);
        public static AsyncOperation UnloadSceneAsync(Scene scene, UnloadSceneOptions options)
        {
            if (!scene.isLoaded || scenes.Count <= 1) { Debug.LogError($"Unloading the scene '{scene.name}' is not possible."); return null; }
            var op = new AsyncOperation();
            scene.data.isLoaded = false;
            op.work = () => Unload(scene);
            pending.Add(op);
            return op;
        }

        /// <summary>Advances pending loads and unloads, in order (called by EngineLoop.Step at the start of a frame).</summary>
        internal static void ProcessPending()
        {
            foreach (var op in pending.ToArray())
            {
                bool finished = op.Tick();
                if (finished) pending.Remove(op);
                else if (!op.allowSceneActivation && op.progress >= 0.9f) break;
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            var data = new Data { handle = nextHandle++, name = name };
            if (mode == LoadSceneMode.Single)
                foreach (var s in scenes.ToArray()) Unload(new Scene(s.handle));
            scenes.Add(data);
            buildingHandle = data.handle;
            int first = EngineLoop.gameObjects.Count;
            EngineLoop.deferAwake++;
            // A name with no registered builder loads as an empty scene without error, unlike
            // Unity, which logs that the scene is not in the build settings and loads nothing.
            try { if (EngineLoop.SceneBuilders.TryGetValue(name, out var build)) build(); }
            finally { EngineLoop.deferAwake--; buildingHandle = 0; }
            data.isLoaded = true;
            var scene = new Scene(data.handle);
            if (mode == LoadSceneMode.Single || activeHandle == 0) SetActiveScene(scene);
            var made = EngineLoop.gameObjects.Skip(first).ToArray();
            foreach (var g in made) if (g.transform.parent == null || !made.Contains(g.transform.parent.gameObject)) EngineLoop.Activate(g);
            sceneLoaded?.Invoke(scene, mode);
        }

        static void Unload(Scene scene)
        {
            var data = scene.data;
            if (data == null || !scenes.Contains(data)) return;
            foreach (var root in scene.GetRootGameObjects()) root.DestroyNow();
            scenes.Remove(data);
            data.isLoaded = false;
            if (activeHandle == data.handle && scenes.Count > 0) SetActiveScene(new Scene(scenes[0].handle));
            sceneUnloaded?.Invoke(scene);
        }

        internal static void Reset()
        {
            scenes.Clear(); pending.Clear();
            sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
            // The starting scene is an empty one named Untitled, rather than the first scene of
            // the build as in a Unity player.
            var first = new Data { handle = nextHandle++, name = "Untitled", isLoaded = true };
            scenes.Add(first);
            activeHandle = first.handle;
            buildingHandle = 0;
        }
        static SceneManager() => Reset();
    }
}
