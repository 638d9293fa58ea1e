// Stand-in for NodeEditorFramework's attributes: [Node] (menu path, canvas types) and [NodeCanvasType].
using System;

namespace NodeEditorFramework
{
    /// <summary>
    /// Both attributes only store their constructor arguments; a null list of canvas types becomes
    /// an empty array.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class NodeAttribute : Attribute
    {
        public NodeAttribute(bool hide, string nodeMenuName, params Type[] contextTypes)
        {
            this.hide = hide;
            contextText = nodeMenuName;
            limitToCanvasTypes = contextTypes ?? Type.EmptyTypes;
        }

        /// <summary>The named form: Node(useEnum: ..., path: ..., supportedSceneTypes: ...).</summary>
        public NodeAttribute(string path, bool useEnum, Type[] supportedSceneTypes) : this(useEnum, path, supportedSceneTypes) { }

        public bool hide { get; }
        public string contextText { get; }
        public Type[] limitToCanvasTypes { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class NodeCanvasTypeAttribute : Attribute
    {
        public NodeCanvasTypeAttribute(string displayString, string windowTitle, string defaultFileName, string saveFileMessage)
        {
            DisplayString = displayString;
            WindowTitle = windowTitle;
            DefaultFileName = defaultFileName;
            SaveFileMessage = saveFileMessage;
        }

        public string DisplayString { get; }
        public string WindowTitle { get; }
        public string DefaultFileName { get; }
        public string SaveFileMessage { get; }
    }
}
