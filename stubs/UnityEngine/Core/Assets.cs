// Stand-in for UnityEngine's Resources and AssetBundle: assets come from EngineLoop.Assets; art not registered comes back
// as a blank placeholder (a new instance of any Object type with a public parameterless constructor that is not a
// GameObject, component or ScriptableObject), named after the path; anything else is missing (null).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;
        public Object asset => loaded;
    }
    public class AssetBundleRequest : ResourceRequest
    {
        internal Object[] all = new Object[0];
        public Object[] allAssets => all;
    }
    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle bundle;
        public AssetBundle assetBundle => bundle;
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> placeholders = new Dictionary<(string, Type), Object>();

        /// <summary>The registered asset under the key, else a cached blank placeholder if the type is art, else null.</summary>
        internal static Object Find(string key, Type type)
        {
            if (EngineLoop.Assets.TryGetValue(key, out var a) && Object.Alive(a) && type.IsInstanceOfType(a)) return a;
            if (placeholders.TryGetValue((key, type), out var p) && Object.Alive(p)) return p;
            if (!IsArt(type)) return null;
            p = (Object)Activator.CreateInstance(type);
            p.name = Path.GetFileName(key);
            return placeholders[(key, type)] = p;
        }
        static bool IsArt(Type t) => typeof(Object).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null
            && !typeof(GameObject).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t) && !typeof(ScriptableObject).IsAssignableFrom(t);
        internal static void Reset() => placeholders.Clear();

        public static T Load<T>(string path) where T : Object => (T)Find(path, typeof(T));
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }
    }

    /// <summary>A bundle named after its file; its assets are the EngineLoop.Assets entries under "bundle/asset" (or "asset").</summary>
    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();

        public static AssetBundle LoadFromFile(string path)
        {
            string n = Path.GetFileName(path);
            if (loaded.Any(b => b.name == n)) { Debug.LogError($"The AssetBundle '{path}' can't be loaded because another AssetBundle with the same files is already loaded."); return null; }
            var bundle = new AssetBundle { name = n };
            loaded.Add(bundle);
            return bundle;
        }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { var r = new AssetBundleCreateRequest { bundle = LoadFromFile(path) }; r.Finish(); return r; }

        string Key(string asset) => EngineLoop.Assets.ContainsKey(name + "/" + asset) ? name + "/" + asset : asset;
        public AssetBundleRequest LoadAssetAsync<T>(string assetName) where T : Object => LoadAssetAsync(assetName, typeof(T));
        public AssetBundleRequest LoadAssetAsync(string assetName, Type type)
        {
            var a = Resources.Find(Key(assetName), type);
            var r = new AssetBundleRequest { loaded = a, all = a != null ? new[] { a } : new Object[0] };
            r.Finish(); return r;
        }
        public AssetBundleRequest LoadAllAssetsAsync<T>() where T : Object => LoadAllAssetsAsync(typeof(T));
        public AssetBundleRequest LoadAllAssetsAsync(Type type)
        {
            var all = EngineLoop.Assets.Where(p => (p.Key == name || p.Key.StartsWith(name + "/")) && Object.Alive(p.Value) && type.IsInstanceOfType(p.Value))
                .Select(p => p.Value).ToArray();
            var r = new AssetBundleRequest { loaded = all.FirstOrDefault(), all = all };
            r.Finish(); return r;
        }
        public void Unload(bool unloadAllLoadedObjects) { loaded.Remove(this); destroyed = true; }

        internal static void Reset() { loaded.Clear(); Resources.Reset(); }
    }
}
