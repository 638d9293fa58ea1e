using System.Collections;
using System.IO;
using UnityEngine;

namespace RG.Lanterix.Common {
    public abstract class LoadRequest : Request {
    
        public StorageManager.AssetBundleLoad AssetBundleLoaded;
        public StorageManager.AssetsLoaded AssetsLoaded;
    
        protected AssetBundle LoadedAssetBundle { get; private set; }
        private readonly string _assetBundlePath;
        private readonly string _assetBundleName;

        protected LoadRequest(MonoBehaviour owner, string assetBundlePath, string assetBundleName)
            : base(owner) {
            _assetBundleName = assetBundleName;
            // The full file path is built here, while the bare name remains the key for the cache
            // lookup.
            _assetBundlePath = Path.Combine(assetBundlePath, assetBundleName);
        }

        protected IEnumerator LoadAssetBundle() {
            // A bundle that is already loaded is reused, because loading the same bundle twice
            // fails.
            LoadedAssetBundle = StorageManager.GetLoadedAssetBundle(_assetBundleName);
            if (LoadedAssetBundle == null) {
                var assetBundleRequest = AssetBundle.LoadFromFileAsync(_assetBundlePath);	
                yield return assetBundleRequest;
                // The bundle is reported only when it was just loaded from disk, so the cache can
                // record it; the result is null when loading fails, and that is not reported.
                if (assetBundleRequest.assetBundle != null) {
                    AssetBundleLoaded?.Invoke(assetBundleRequest.assetBundle);
                }
                LoadedAssetBundle = assetBundleRequest.assetBundle;
            }
            yield return null;
        }
    }
}
