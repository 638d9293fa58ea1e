/*
 * Loads one named asset of type T from an asset bundle as a coroutine. The bundle is taken from
 * the cache or loaded from disk first. On success the result is in Asset and all loaded objects go
 * to AssetsLoaded. IsDone is set on both the success and failure paths.
 */
using UnityEngine;

namespace RG.Lanterix.Common {
    public class LoadAssetRequest<T> : LoadRequest where T : Object {
    
        private readonly string _assetName;
        public T Asset { get; private set; }
        public override bool IsDone { get; protected set; }

        public LoadAssetRequest(MonoBehaviour owner, string assetBundlePath, string assetBundleName, string assetName)
            : base(owner, assetBundlePath, assetBundleName) {
            _assetName = assetName;
        }

        protected override System.Collections.IEnumerator Run() {
            yield return LoadAssetBundle();
            // The bundle comes either from the cache or from disk, and is null when it failed
            // to load.
            if (LoadedAssetBundle == null) {
                // Failure path: listeners get an empty array, and Asset stays null.
                AssetsLoaded?.Invoke(new Object[0]);
                IsDone = true;
                yield break;
            }
            var loadAssetsRequest = LoadedAssetBundle.LoadAssetAsync<T>(_assetName);
            yield return loadAssetsRequest;
            // If the bundle has no asset of this name and type, the request's asset is null, so
            // Asset ends up null.
            Asset = (T) loadAssetsRequest.asset;
            AssetsLoaded?.Invoke(loadAssetsRequest.allAssets);
            IsDone = true;
            yield return null;
        }
    }
}
