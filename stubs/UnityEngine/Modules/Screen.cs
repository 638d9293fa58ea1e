// Stand-in for UnityEngine's Screen, Resolution, QualitySettings and Cursor: a display with no window.
// The values are kept; SetResolution and SetQualityLevel change them as the engine would.
using System;

namespace UnityEngine
{
    public enum CursorLockMode { None, Locked }

    public struct Resolution
    {
        public int width, height, refreshRate;

        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen
    {
        /// <summary>The display modes the monitor offers; the start or a test may replace them.</summary>
        public static Resolution[] resolutions { get; set; } =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        public static bool fullScreen { get; set; } = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width; Screen.height = height; fullScreen = fullscreen;
        }
    }

    public static class QualitySettings
    {
        static int level;

        /// <summary>The quality levels of the project; the start may replace them with the game's own.</summary>
        public static string[] names { get; set; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };

        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = Math.Clamp(index, 0, names.Length - 1);
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }
}
