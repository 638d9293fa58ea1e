/*
 * Unloads asset bundles supplied either as an array or as an enumerator over bundles, then reports
 * the unloaded bundle names through AssetBundleUnloaded. The owner-only constructor marks a
 * request with nothing to do, and Run then finishes at once without raising the event. The other
 * two public constructors chain to a private one that stores the unload flags and logs when both
 * flags are set. IsDone turns true only after unloading and after any wait for
 * Resources.UnloadUnusedAssets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Common
{
    /// <summary>
    /// Broadcasts that the requested Asset Bundle(s) was unloaded.
    /// </summary>
    public class UnloadRequest : Request
    {
        /// <summary>
        /// Invoked when desired Asset Bundle(s) was unloaded.
        /// </summary>
        public StorageManager.AssetBundleUnload AssetBundleUnloaded;

        private readonly AssetBundle[] _assetBundlesToUnload;
        private readonly IEnumerator _assetBundlesEnumerator;
        private readonly bool _unloadAllUnusedObjects;
        private readonly bool _unloadAllUnusedAssets;
        /// <summary>
        /// Set only by the owner-only constructor; the array and enumerator constructors leave it
        /// false.
        /// </summary>
        private readonly bool _nothingToUnload;

        private UnloadRequest(MonoBehaviour owner, bool unloadAllUnusedObjects, bool unloadAllUnusedAssets) : base(owner)
        {
            _nothingToUnload = false;
            _unloadAllUnusedObjects = unloadAllUnusedObjects;
            _unloadAllUnusedAssets = unloadAllUnusedAssets;

            if (_unloadAllUnusedAssets && _unloadAllUnusedObjects)
            {
                Debug.Log("You don't need to perform Resources.UnloadUnusedAssets() if you're unloading Asset Bundles with unloadAllUnusedObjects set to true.");
            }
        }

        public UnloadRequest(MonoBehaviour owner) : base(owner)
        {
            _nothingToUnload = true;
        }

        public UnloadRequest(MonoBehaviour owner, AssetBundle[] assetBundlesToUnload, bool unloadAllUnusedObjects, bool unloadAllUnusedAssets) : this(owner, unloadAllUnusedObjects, unloadAllUnusedAssets)
        {
            _assetBundlesToUnload = assetBundlesToUnload;
        }

        public UnloadRequest(MonoBehaviour owner, IEnumerator assetBundlesEnumerator, bool unloadAllUnusedObjects, bool unloadAllUnusedAssets) : this(owner, unloadAllUnusedObjects, unloadAllUnusedAssets)
        {
            _assetBundlesEnumerator = assetBundlesEnumerator;
        }

        public override bool IsDone { get; protected set; }

        protected override IEnumerator Run()
        {
            if (_nothingToUnload)
            {
                IsDone = true;
                yield break;
            }

            List<string> unloadedBundles = new List<string>();
            
            // Exactly one source is set, depending on the constructor used, so the array is used
            // whenever no enumerator was given.
            if (_assetBundlesEnumerator == null)
            {
                for (int i = 0; i < _assetBundlesToUnload.Length; i++)
                {
                    unloadedBundles.Add(_assetBundlesToUnload[i].name);
                    Debug.Log(_assetBundlesToUnload[i].name);
                    // With true, objects already loaded from the bundle are destroyed as well;
                    // with false, they stay alive.
                    _assetBundlesToUnload[i].Unload(_unloadAllUnusedObjects);
                }
            }
            else
            {
                // The enumerator can be walked only once, so one request consumes it; null entries
                // are skipped.
                while (_assetBundlesEnumerator.MoveNext())
                {
                    if (_assetBundlesEnumerator.Current != null)
                    {
                        AssetBundle assetBundle = (AssetBundle)_assetBundlesEnumerator.Current;
                        unloadedBundles.Add(assetBundle.name);
                        assetBundle.Unload(_unloadAllUnusedObjects);
                    }
                }
            }

            if (_unloadAllUnusedAssets)
            {
                // Waiting on the async operation means listeners hear of the unload only after
                // unused assets have been released.
                yield return Resources.UnloadUnusedAssets();
            }

            // The event is invoked without a null check; every StorageManager factory that builds
            // a request with bundles attaches a handler first.
            AssetBundleUnloaded(unloadedBundles);

            IsDone = true;
            yield return null;
        }
    }
}
