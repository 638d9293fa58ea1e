/*
 * Serializable enum with two import sources: StreamingAssets and AssetBundle.
 */
using System;

namespace FMODUnity
{
    [Serializable]
    public enum ImportType
    {
        StreamingAssets,
        AssetBundle,
    }
}
