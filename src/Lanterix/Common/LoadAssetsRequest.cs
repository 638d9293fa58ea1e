/*
 * Loads every asset of type T from an asset bundle as a coroutine and stores them in AllAssets. If
 * the bundle cannot be loaded, AllAssets is an empty array and IsDone is set.
 */
using UnityEngine;

namespace RG.Lanterix.Common {
    public class LoadAssetsRequest<T> : LoadRequest where T : Object {

        public T[] AllAssets { get; private set; }
        
        public override bool IsDone { get; protected set; }
    
        public LoadAssetsRequest(MonoBehaviour owner, string assetBundlePath, string assetBundleName) 
            : base(owner, assetBundlePath, assetBundleName) { }
    
        protected override System.Collections.IEnumerator Run() {
            yield return LoadAssetBundle();
            if (LoadedAssetBundle == null) {
                // On this path AssetsLoaded is not invoked, so only IsDone and the empty array
                // report the result.
                AllAssets = new T[0];
                IsDone = true;
                yield break;
            }
            var loadAssetsRequest = LoadedAssetBundle.LoadAllAssetsAsync<T>();
            yield return loadAssetsRequest;
            // LoadAllAssetsAsync<T> returns only objects of type T, so each cast matches.
            AllAssets = System.Array.ConvertAll(loadAssetsRequest.allAssets, asset => (T) asset);
            AssetsLoaded?.Invoke(loadAssetsRequest.allAssets);
            IsDone = true;
            yield return null;
        }
    }
}
