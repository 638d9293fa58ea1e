// Stand-in for the FMOD core API types the game's FMOD files use: result codes and the native string
// wrapper of FMOD's structs.
using System;

namespace FMOD
{
    public enum RESULT
    {
        OK,
        ERR_INVALID_HANDLE,
        ERR_EVENT_NOTFOUND,
    }

    /// <summary>A UTF-8 string owned by the native side; blittable, so it may share an explicit layout.</summary>
    public struct StringWrapper
    {
        IntPtr nativeUtf8Ptr;
    }
}
