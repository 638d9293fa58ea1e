using RG.Lanterix.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;

namespace RG.Lanterix.Common
{
    /// <summary>
    /// Global manager for Asset loading/unloading management.
    /// </summary>
    public class StorageManager : MonoBehaviour
    {
        #region Delegates

        /// <summary>
        /// Event delegate for when Asset Bundle is loaded.
        /// </summary>
        /// <param name="loadedAssetBundle">Loaded Asset Bundle.</param>
        public delegate void AssetBundleLoad(AssetBundle loadedAssetBundle);

        /// <summary>
        /// Event delegate for when Asset Bundles were unloaded.
        /// </summary>
        /// <param name="unloadedBundles">List of unloaded Asset Bundles.</param>
        public delegate void AssetBundleUnload(List<string> unloadedBundles);

        /// <summary>
        /// Event delegate for when Assets were loaded.
        /// </summary>
        /// <param name="loadedAssets">List of loaded Assets.</param>
        public delegate void AssetsLoaded(UnityEngine.Object[] loadedAssets);
        #endregion

        #region Fields
        /// <summary>
        /// Bundles per scene name, each keyed by bundle name. A scene entry is removed once its
        /// last bundle is unloaded.
        /// </summary>
        private static Dictionary<string, Dictionary<string, AssetBundle>> _loadedAssetBundlesForScenes;
        /// <summary>
        /// Every bundle reported loaded, keyed by bundle name. The first bundle under a name is
        /// kept.
        /// </summary>
        private static Dictionary<string, AssetBundle> _loadedAssetBundles;
        /// <summary>
        /// One pending callback per atlas tag. It is filled by SpriteAtlasManager.atlasRequested
        /// and emptied as atlases are assigned.
        /// </summary>
        private static Dictionary<string, Action<SpriteAtlas>> _spriteAtlasRequestCallbacks;
        /// <summary>
        /// Atlases found among loaded assets. They are held until AssignSpriteAtlases hands them
        /// out and clears the list.
        /// </summary>
        private static List<SpriteAtlas> _loadedSpriteAtlases;
        private static int _requestedAtlases;
        private static bool _initialized = false;

        /// <summary>
        /// The max time we allow to wait for Sprite Atlases to request before assigning the ones that have been requested.
        /// </summary>
        private static readonly float MAX_WAIT_TIME_FOR_ATLAS_REQUEST = 2.0f;
        #endregion

        #region Properties

        /// <summary>
        /// Instance of Storage Manager.
        /// </summary>
        private static StorageManager Instance => Singleton<GameManager>.Instance.StorageManager;

        /// <summary>
        /// Scene name that is currently being loaded.
        /// </summary>
        private static string CurrentlyLoadedSceneName { get; set; }

        /// <summary>
        /// Scene name that is currently being unloaded.
        /// </summary>
        private static string CurrentlyUnloadedSceneName { get; set; }

        #endregion

        #region Storage Mgr

        
        #region Loading
        /// <summary>
        /// Creates a utillity that lets you load Assets.
        /// </summary>
        /// <typeparam name="T">Asset Type to Load. For example Prefab, Sprite, Texture etc.</typeparam>
        /// <param name="assetBundlePath">Asset Bundle Path.</param>
        /// <param name="assetBundleName">Asset Bundle Name.</param>
        /// <returns>LoadAssetsRequest<typeparam name="T">Asset Type.</typeparam></returns>
        public static LoadAssetsRequest<T> CreateLoadAssetsRequest<T>(string assetBundlePath, string assetBundleName) where T : UnityEngine.Object
        {
            // Creates the atlas lists and attaches the atlasRequested handler on first use.
            // AssignSpriteAtlases relies on both lists existing.
            Initialize();

            var call = new LoadAssetsRequest<T>(Instance, assetBundlePath, assetBundleName);
            if (call == null)
            {
                throw new UnityException("LoadAssetsRequest<T> is null!");
            }

            // Loaded sprite atlases are queued for AssignSpriteAtlases, and loaded bundles are
            // filed under the current load scene.
            call.AssetsLoaded += OnAssetsLoaded;
            call.AssetBundleLoaded += OnAssetBundleLoaded;

            return call;
        }

        /// <summary>
        /// Creates a utillity that lets you load Assets.
        /// </summary>
        /// <typeparam name="T">Asset Type to Load. For example Prefab, Sprite, Texture etc.</typeparam>
        /// <param name="assetBundlePath">Asset Bundle Path.</param>
        /// <param name="assetBundleName">Asset Bundle Name.</param>
        /// <param name="assetName">Asset name.</param>
        /// <returns>LoadAssetRequest<typeparam name="T">Asset Type.</typeparam></returns>
        public static LoadAssetRequest<T> CreateLoadAssetRequest<T>(string assetBundlePath, string assetBundleName, string assetName) where T : UnityEngine.Object
        {
            Initialize();

            var call = new LoadAssetRequest<T>(Instance, assetBundlePath, assetBundleName, assetName);
            if (call == null)
            {
                throw new UnityException("LoadAssetRequest<T> is null!");
            }

            call.AssetsLoaded += OnAssetsLoaded;
            call.AssetBundleLoaded += OnAssetBundleLoaded;

            return call;
        }

        /// <summary>
        /// Satisfies all the Sprite Atlas requests by assigning loaded Atlases assigned to callbacks.
        /// </summary>
        public static IEnumerator AssignSpriteAtlases()
        {
            // Real time is used, so a zero or changed Time.timeScale does not stretch the wait.
            float _startedWaitingForRequests = Time.realtimeSinceStartup;

            // Waits until the atlas count equals the pending request count, or 2 seconds pass.
            // Only the counts are compared, so 3 atlases and 3 requests with different tags also
            // end the wait.
            yield return new WaitUntil(() => _loadedSpriteAtlases.Count == _spriteAtlasRequestCallbacks.Count || Time.realtimeSinceStartup > _startedWaitingForRequests + MAX_WAIT_TIME_FOR_ATLAS_REQUEST);

            for (int i = 0; i < _loadedSpriteAtlases.Count; i++)
            {
                // Atlases with no pending request get no callback and are dropped by the Clear
                // below. Requests with no matching atlas stay pending for a later call.
                if (_spriteAtlasRequestCallbacks.ContainsKey(_loadedSpriteAtlases[i].tag))
                {
                    _spriteAtlasRequestCallbacks[_loadedSpriteAtlases[i].tag](_loadedSpriteAtlases[i]);
                    Debug.Log(String.Format("Assigned {0}", _loadedSpriteAtlases[i].tag));
                    // Removing the entry lets a later request for the same tag register a fresh
                    // callback.
                    _spriteAtlasRequestCallbacks.Remove(_loadedSpriteAtlases[i].tag);
                }
            }

            _loadedSpriteAtlases.Clear();
            yield return null;
        }

        /// <summary>
        /// Check if there are any new Atlases left for assignment.
        /// </summary>
        public static bool AreAllAtlasesAssigned()
        {
            // Nothing has been set up before the first Create*Request call, and that counts as all
            // assigned.
            if (_spriteAtlasRequestCallbacks == null || _loadedSpriteAtlases == null)
            {
                return true;
            }
            
            return _spriteAtlasRequestCallbacks.Count == 0 && _loadedSpriteAtlases.Count == 0;
        }

        /// <summary>
        /// Updates loading and unloading scene parameters.
        /// </summary>
        /// <param name="loadedSceneName">Loaded Scene name.</param>
        /// <param name="unloadedSceneName">Unloaded Scene name.</param>
        public static void SetCurrentLoadingInfo(string loadedSceneName, string unloadedSceneName)
        {
            CurrentlyLoadedSceneName = loadedSceneName;

            if (string.IsNullOrEmpty(unloadedSceneName))
            {
                CurrentlyUnloadedSceneName = null;
            }
            else
            {
                // Any unloaded scene whose name contains "Scav" or "Tut" is filed as
                // "Scavenge_start". For example, "Tutorial_2" becomes "Scavenge_start", and
                // bundles are then removed from that scene's list. The loaded scene name is stored
                // unchanged.
                CurrentlyUnloadedSceneName = unloadedSceneName.Contains("Scav") || unloadedSceneName.Contains("Tut") ? "Scavenge_start" : unloadedSceneName;
            }
        }
        #endregion Loading

        #region Unloading

        /// <summary>
        /// Create a utility that will let you unload all Asset Bundles.
        /// </summary>
        /// <param name="unloadAllUnusedObjects">Whether to destroy all objects that were loaded from the Asset Bundles.</param>
        /// <param name="unloadAllUnusedAssets">Whether to perform Resources.UnloadUnusedAssets() after unloading.</param>
        public static UnloadRequest CreateUnloadAllAssetBundlesRequest(bool unloadAllUnusedObjects = true, bool unloadAllUnusedAssets = false)
        {
            if (_loadedAssetBundles == null)
            {
                return new UnloadRequest(Instance);
            }

            // The enumerator reads the live dictionary lazily when the request runs. Bundles are
            // removed from it only after enumeration ends, through OnAssetBundlesUnloaded.
            var call = new UnloadRequest(Instance, _loadedAssetBundles.Values.GetEnumerator(), unloadAllUnusedObjects, unloadAllUnusedAssets);
            call.AssetBundleUnloaded += OnAssetBundlesUnloaded;

            return call;
        }

        /// <summary>
        /// Create a utility that will let you unload specific Asset Bundles.
        /// </summary>
        /// <param name="bundlesToUnload">List of Asset Bundles to unload.</param>
        /// <param name="unloadAllUnusedObjects">Whether to destroy all objects that were loaded from the Asset Bundles.</param>
        /// <param name="unloadAllUnusedAssets">Whether to perform Resources.UnloadUnusedAssets() after unloading.</param>
        public static UnloadRequest CreateUnloadAssetBundlesRequest(AssetBundle[] bundlesToUnload, bool unloadAllUnusedObjects = true, bool unloadAllUnusedAssets = false)
        {
            var call = new UnloadRequest(Instance, bundlesToUnload, unloadAllUnusedObjects, unloadAllUnusedAssets);
            call.AssetBundleUnloaded += OnAssetBundlesUnloaded;

            return call;
        }

        /// <summary>
        /// Create a utility that will let you unload specific Asset Bundles.
        /// </summary>
        /// <param name="bundleToUnload">Asset Bundle to unload.</param>
        /// <param name="unloadAllUnusedObjects">Whether to destroy all objects that were loaded from the Asset Bundles.</param>
        /// <param name="unloadAllUnusedAssets">Whether to perform Resources.UnloadUnusedAssets() after unloading.</param>
        public static UnloadRequest CreateUnloadAssetRequest(AssetBundle bundleToUnload, bool unloadAllUnusedObjects = true, bool unloadAllUnusedAssets = false)
        {
            var call = new UnloadRequest(Instance, new[] { bundleToUnload }, unloadAllUnusedObjects, unloadAllUnusedAssets);
            call.AssetBundleUnloaded += OnAssetBundlesUnloaded;

            return call;
        }

        /// <summary>
        /// Create a utility that will let you unload all Asset Bundles loaded specifically for the specified scene.
        /// </summary>
        /// <param name="sceneName">Scene name.</param>
        /// <param name="unloadAllUnusedObjects">Whether to destroy all objects that were loaded from the Asset Bundles.</param>
        /// <param name="unloadAllUnusedAssets">Whether to perform Resources.UnloadUnusedAssets() after unloading.</param>
        public static UnloadRequest CreateUnloadSceneBundlesRequest(string sceneName, bool unloadAllUnusedObjects = true, bool unloadAllUnusedAssets = false)
        {
            // No bundle was ever loaded, so an empty request is returned instead of an error.
            if (_loadedAssetBundlesForScenes == null)
            {
                return new UnloadRequest(Instance);
            }

            // A scene that had bundles but has since unloaded them all no longer has a key here,
            // so it also throws.
            if (!_loadedAssetBundlesForScenes.ContainsKey(sceneName))
            {
                throw new UnityException(sceneName + " does not have any Asset Bundles assigned in Storage Manager.");
            }

            // Unloaded names are removed from the scene list chosen by CurrentlyUnloadedSceneName
            // or the active scene. That list is not necessarily sceneName's.
            var call = new UnloadRequest(Instance, _loadedAssetBundlesForScenes[sceneName].Values.GetEnumerator(), unloadAllUnusedObjects, unloadAllUnusedAssets);
            call.AssetBundleUnloaded += OnAssetBundlesUnloaded;

            return call;
        }

        #endregion Unloading

        #region Misc
        /// <summary>
        /// Check if the Asset Bundle is loaded.
        /// </summary>
        /// <param name="bundleName">The name of the Asset Bundle to check.</param>
        public static bool IsBundleLoaded(string bundleName)
        {
            if (_loadedAssetBundles == null)
            {
                return false;
            }

            return _loadedAssetBundles.ContainsKey(bundleName);
        }

        /// <summary>
        /// Return loaded Asset Bundle.
        /// </summary>
        /// <param name="bundleName">The name of the Asset Bundle to check.</param>
        public static AssetBundle GetLoadedAssetBundle(string bundleName)
        {
            // Returns null for a name that is not loaded, and before any bundle has been loaded.
            if (IsBundleLoaded(bundleName))
            {
                return _loadedAssetBundles[bundleName];
            }

            return null;
        }
        #endregion Misc

        #endregion Storage Mgr

        #region Events
        /// <summary>
        /// Handle controlling Asset Bundle dictionary display when bundles are unloaded.
        /// </summary>
        /// <param name="bundles">List of unloaded bundles.</param>
        private static void OnAssetBundlesUnloaded(List<string> bundles)
        {
            for (int i = 0; i < bundles.Count; i++)
            {
                var bundle = bundles[i];
                RemoveAssetBundleToLoadedAssetBundles(bundle);
                // Falls back to the active scene when no unload scene is set, mirroring the
                // fallback used on load.
                RemoveAssetBundleFromSceneBundlesList(bundle, !string.IsNullOrEmpty(CurrentlyUnloadedSceneName) ? CurrentlyUnloadedSceneName : SceneManager.GetActiveScene().name);
            }
        }


        /// <summary>
        /// Handle controlling Asset Bundle dictionary display when bundles are loaded.
        /// </summary>
        /// <param name="loadedAssetBundle">Loaded bundle.</param>
        private static void OnAssetBundleLoaded(AssetBundle loadedAssetBundle)
        {
           AddAssetBundleToLoadedAssetBundles(loadedAssetBundle);
           // Without SetCurrentLoadingInfo, the bundle is filed under the active scene.
           AddAssetBundleToSceneBundlesList(loadedAssetBundle, !string.IsNullOrEmpty(CurrentlyLoadedSceneName) ? CurrentlyLoadedSceneName : SceneManager.GetActiveScene().name);
        }

        /// <summary>
        /// Store Sprite Atlases that were loaded.
        /// </summary>
        /// <param name="loadedAssets">Loaded Assets.</param>
        private static void OnAssetsLoaded(UnityEngine.Object[] loadedAssets)
        {
            for (int i = 0; i < loadedAssets.Length; i++)
            {
                SpriteAtlas spriteAtlas = loadedAssets[i] as SpriteAtlas;
                // Non-atlas assets are ignored, and an atlas loaded again is queued only once.
                if (spriteAtlas != null && !_loadedSpriteAtlases.Contains(spriteAtlas))
                {
                    _loadedSpriteAtlases.Add(spriteAtlas);
                }
            }
        }

        #endregion Events
        
        #region Private Methods

        private static void Initialize()
        {
            if (_initialized)
            {
                return;
            }

            // Guarded by _initialized, so the lists are not recreated and the handler is attached
            // once.
            RegisterOnAtlasRequested();

            _initialized = true;
        }

        /// <summary>
        /// Remove Asset Bundle from the list of loaded Asset Bundles.
        /// </summary>
        /// <param name="bundle">Asset Bundle name.</param>
        private static void RemoveAssetBundleToLoadedAssetBundles(string bundle)
        {
            if (_loadedAssetBundles == null || !_loadedAssetBundles.ContainsKey(bundle))
            {
                return;
            }
            
            _loadedAssetBundles.Remove(bundle);
        }

        /// <summary>
        /// Add Asset Bundle to the list of loaded Asset Bundles.
        /// </summary>
        /// <param name="loadedBundle">Asset Bundle name.</param>
        private static void AddAssetBundleToLoadedAssetBundles(AssetBundle loadedBundle)
        {
            if (_loadedAssetBundles == null)
            {
                _loadedAssetBundles = new Dictionary<string, AssetBundle>();
            }
            
            // A later bundle with the same name leaves the first entry in place.
            if (!_loadedAssetBundles.ContainsKey(loadedBundle.name))
            {
                _loadedAssetBundles.Add(loadedBundle.name, loadedBundle);
            }
        }
        
        /// <summary>
        /// Remove Asset Bundle from the list of loaded Asset Bundles for the current scene.
        /// </summary>
        /// <param name="assetBundle">Asset Bundle name.</param>
        /// <param name="sceneName">Scene name.</param>
        private static void RemoveAssetBundleFromSceneBundlesList(string assetBundle, string sceneName)
        {
            if (_loadedAssetBundlesForScenes == null || !_loadedAssetBundlesForScenes.ContainsKey(sceneName))
            {
                return;
            }

            if (_loadedAssetBundlesForScenes[sceneName].ContainsKey(assetBundle))
            {
                _loadedAssetBundlesForScenes[sceneName].Remove(assetBundle);
            }

            // Empty scene entries are dropped, so later lookups for that scene find no key.
            if (_loadedAssetBundlesForScenes[sceneName].Count <= 0)
            {
                _loadedAssetBundlesForScenes.Remove(sceneName);
            }
        }

        /// <summary>
        /// Add Asset Bundle to the list of loaded Asset Bundles for the current scene.
        /// </summary>
        /// <param name="assetBundle">Asset Bundle name.</param>
        /// <param name="sceneName">Scene name.</param>
        private static void AddAssetBundleToSceneBundlesList(AssetBundle assetBundle, string sceneName)
        {
            if (_loadedAssetBundlesForScenes == null)
            {
                _loadedAssetBundlesForScenes = new Dictionary<string, Dictionary<string, AssetBundle>>();
            }

            // A bundle of the same name already listed for this scene is replaced.
            if (_loadedAssetBundlesForScenes.ContainsKey(sceneName))
            {
                _loadedAssetBundlesForScenes[sceneName][assetBundle.name] = assetBundle;
            }
            else
            {
                Dictionary<string, AssetBundle> assetBundlesForScene = new Dictionary<string, AssetBundle>
                {
                     {assetBundle.name, assetBundle}
                };
                
                _loadedAssetBundlesForScenes.Add(sceneName, assetBundlesForScene);
            }
        }

        /// <summary>
        /// Register callback for when Atlas is requested.
        /// </summary>
        private static void RegisterOnAtlasRequested()
        {
            _loadedSpriteAtlases = new List<SpriteAtlas>();
            _spriteAtlasRequestCallbacks = new Dictionary<string, Action<SpriteAtlas>>();
            SpriteAtlasManager.atlasRequested += SpriteAtlasManagerOnAtlasRequested;
        }

        /// <summary>
        /// Log callback action to perform.
        /// </summary>
        /// <param name="tag">Atlas tag.</param>
        /// <param name="action">Callback action.</param>
        private static void SpriteAtlasManagerOnAtlasRequested(string tag, Action<SpriteAtlas> action)
        {
            // Only the first callback per tag is kept until that tag is assigned. Later requests
            // for the same tag are ignored.
            if (!_spriteAtlasRequestCallbacks.ContainsKey(tag))
            {
                _spriteAtlasRequestCallbacks.Add(tag, action);
            }
        }
        #endregion Private Methods
    }
}
