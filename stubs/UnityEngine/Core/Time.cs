// Stand-in for UnityEngine.Time: simulated clock advanced by EngineLoop.Step.
namespace UnityEngine
{
    public static class Time
    {
        static float frameDelta, unscaledDelta;
        static bool inFixed;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime => inFixed ? fixedDeltaTime : frameDelta;
        public static float unscaledDeltaTime => inFixed ? fixedDeltaTime : unscaledDelta;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; private set; }
        /// <summary>Simulated: the unscaled time of the frames run, so runs are repeatable.</summary>
        public static float realtimeSinceStartup => unscaledTime;

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDelta = dt;
            // The frame step is not capped, unlike Unity, which limits deltaTime to
            // Time.maximumDeltaTime.
            frameDelta = dt * timeScale;
            time += frameDelta;
            unscaledTime += dt;
        }
        internal static void BeginFixed() { inFixed = true; fixedTime += fixedDeltaTime; }
        internal static void EndFixed() => inFixed = false;
        internal static void Reset()
        {
            time = unscaledTime = fixedTime = frameDelta = unscaledDelta = 0f;
            frameCount = 0; timeScale = 1f; fixedDeltaTime = 0.02f; inFixed = false;
        }
    }
}
