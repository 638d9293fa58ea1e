// Stand-in for UnityEngine.Assertions.Assert and UnityEngine.Profiling.Profiler (samples are not measured).
namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsTrue(bool condition, string message = null) { if (!condition) Debug.LogError("Assertion failed: " + (message ?? "Value was False")); }
        public static void IsNotNull(object value, string message = null) { if (value == null || value is Object o && o == null) Debug.LogError("Assertion failed: " + (message ?? "Value was Null")); }
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static void BeginSample(string name) { }
        public static void BeginSample(string name, Object targetObject) { }
        public static void EndSample() { }
    }
}
