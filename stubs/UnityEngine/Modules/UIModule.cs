// Stand-in for UnityEngine's UI and IMGUI module types: Canvas, CanvasGroup, TextAnchor, GUIStyle, GUIContent, Event.
// Nothing is drawn: members hold their values.
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public FontStyle fontStyle;
        public string name = "";

        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            normal = new GUIStyleState { background = other.normal.background, textColor = other.normal.textColor };
            fontStyle = other.fontStyle; name = other.name;
        }
    }

    public class GUIContent
    {
        public string text;
        public GUIContent(string text) { this.text = text; }
    }

    public enum EventType { KeyDown = 4, KeyUp = 5, Layout = 8 }

    /// <summary>The IMGUI event being handled; whoever calls OnGUI sets current first.</summary>
    public class Event
    {
        public static Event current = new Event();

        public EventType type = EventType.Layout;
        public KeyCode keyCode;

        public bool isKey => type == EventType.KeyDown || type == EventType.KeyUp;
        /// <summary>True for the arrow, function and navigation keys, as the engine marks them.</summary>
        public bool functionKey => keyCode >= KeyCode.UpArrow && keyCode <= KeyCode.F15;
    }
}
