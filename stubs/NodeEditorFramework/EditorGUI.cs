// Stand-in for NodeEditorFramework's editor GUI pieces that node code names: styles, textures, context-menu types. Nothing is drawn.
using UnityEngine;

namespace NodeEditorFramework
{
    public static class NodeEditorGUI
    {
        private static GUIStyle _nodeBox, _nodeBoxBold;

        public static Color NE_TextColor = new Color(0.7f, 0.7f, 0.7f);

        public static GUIStyle nodeBox => _nodeBox ??= new GUIStyle { name = "nodeBox" };
        public static GUIStyle nodeBoxBold => _nodeBoxBold ??= new GUIStyle(nodeBox) { name = "nodeBoxBold", fontStyle = FontStyle.Bold };
    }

    /// <summary>Input state handed to context-menu fillers.</summary>
    public class NodeEditorInputInfo { }
}

namespace NodeEditorFramework.Utilities
{
    /// <summary>A context menu handed to context-menu fillers.</summary>
    public class GenericMenu { }

    public static class ResourceManager
    {
        public static Texture2D LoadTexture(string texPath) => Resources.Load<Texture2D>(texPath);
    }
}
