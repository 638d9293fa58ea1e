// Stand-in for UnityEngine's Input and KeyCode: no device gives input; a test sets keys, buttons, axes and the mouse
// through SetKey / SetAxis / mousePosition, and "down"/"up" answers hold for the one frame after the change.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, A = 97, D = 100, E = 101, Q = 113, S = 115, W = 119, Z = 122, UpArrow = 273, F15 = 296,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, int> downFrame = new Dictionary<KeyCode, int>(), upFrame = new Dictionary<KeyCode, int>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; set; }

        internal static void Reset() { held.Clear(); downFrame.Clear(); upFrame.Clear(); axes.Clear(); mousePosition = Vector3.zero; }

        /// <summary>Presses or releases a key or mouse button (Mouse0..Mouse6); like device input, the change shows from the next frame.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down ? held.Add(key) : held.Remove(key)) (down ? downFrame : upFrame)[key] = Time.frameCount + 1;
        }

        /// <summary>Sets the value GetAxis answers for the named axis.</summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        static bool Down(KeyCode key) => downFrame.TryGetValue(key, out var f) && f == Time.frameCount;
        static bool Up(KeyCode key) => upFrame.TryGetValue(key, out var f) && f == Time.frameCount;
        public static bool GetMouseButtonDown(int button) => Down(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => Up(KeyCode.Mouse0 + button);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;
        /// <summary>The keyboard keys pressed this frame (no mouse buttons), for the engine's key events.</summary>
        internal static IEnumerable<KeyCode> KeysDown() { foreach (var d in downFrame) if (d.Value == Time.frameCount && d.Key < KeyCode.Mouse0) yield return d.Key; }
        public static bool anyKeyDown { get { foreach (var f in downFrame.Values) if (f == Time.frameCount) return true; return false; } }
    }
}
