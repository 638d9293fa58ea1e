// Stand-in for UnityEngine's Application, Debug and Random, with the enums they use.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7 }
    /// <summary>Only the names the code reads (as strings); nothing depends on the numbering.</summary>
    public enum SystemLanguage { Portuguese, ChineseSimplified, ChineseTraditional }
    public enum ThreadPriority { Low = 0, Normal = 2 }
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>The addresses passed to OpenURL, in order.</summary>
        public static readonly List<string> OpenedURLs = new List<string>();
        public static bool isPlaying => true;
        public static bool isEditor => false;
        /// <summary>
        /// Fixed at WindowsPlayer whatever the host, unlike Unity, which reports the platform
        /// actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;

        /// <summary>Folder from the LANTERIX_DATA_PATH environment variable, else "Lanterix" under the temp folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                // Unity instead builds this path from the company and product names under a
                // per-user folder.
                var p = Environment.GetEnvironmentVariable("LANTERIX_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "Lanterix");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "Lanterix_Data", "StreamingAssets");

        /// <summary>
        /// Only sets a flag on EngineLoop; Unity shuts the player down.
        /// </summary>
        public static void Quit() => EngineLoop.QuitRequested = true;
        /// <summary>
        /// Only records the address; Unity opens it with the system's handler.
        /// </summary>
        public static void OpenURL(string url) => OpenedURLs.Add(url);

        internal static void Reset() { OpenedURLs.Clear(); backgroundLoadingPriority = ThreadPriority.Normal; }
    }

    /// <summary>Writes to the console with a level prefix and raises EngineLoop.Logged.</summary>
    public static class Debug
    {
        /// <summary>A development build when the environment variable LANTERIX_DEBUG_BUILD is "1"; else a release build.</summary>
        public static bool isDebugBuild => Environment.GetEnvironmentVariable("LANTERIX_DEBUG_BUILD") == "1";

        static void Write(LogType type, object message, Object context)
        {
            string text = message?.ToString() ?? "Null";
            (type == LogType.Log ? Console.Out : Console.Error).WriteLine($"[{type}] {text}");
            EngineLoop.RaiseLogged(text, Environment.StackTrace, type);
        }
        public static void Log(object message) => Write(LogType.Log, message, null);
        public static void Log(object message, Object context) => Write(LogType.Log, message, context);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args), null);
        public static void LogWarning(object message) => Write(LogType.Warning, message, null);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message, context);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args), null);
        public static void LogError(object message) => Write(LogType.Error, message, null);
        public static void LogError(object message, Object context) => Write(LogType.Error, message, context);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args), null);
        public static void LogErrorFormat(Object context, string format, params object[] args) => Write(LogType.Error, string.Format(format, args), context);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception, null);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception, context);
        /// <summary>
        /// Empty here; Unity draws the ray as a line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
    }

    /// <summary>Seeded xorshift128 generator: Range (float inclusive, int with exclusive max), value, InitState.</summary>
    public static class Random
    {
        static uint s0, s1, s2, s3;
        static Random() => InitState(Environment.TickCount);

        public static void InitState(int seed)
        {
            s0 = (uint)seed;
            s1 = s0 * 1812433253u + 1u; s2 = s1 * 1812433253u + 1u; s3 = s2 * 1812433253u + 1u;
        }
        static uint Next()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1; s1 = s2; s2 = s3;
            return s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
        }
        public static float value => (Next() & 0x7FFFFF) / 8388607f;
        public static float Range(float min, float max) => min + (max - min) * value;
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            return min < max ? min + (int)(Next() % (uint)(max - min)) : min - (int)(Next() % (uint)(min - max));
        }
    }
}
