// Stand-in for NodeEditorFramework's NodeCanvas, NodeEditor (the editor's current state), NodeEditorState and NodeEditorCallbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NodeEditorFramework
{
    /// <summary>A graph: its nodes, in the order they were added.</summary>
    public abstract class NodeCanvas : ScriptableObject
    {
        public List<Node> nodes = new List<Node>();

        [SerializeField]
        private string _guid;

        /// <summary>Save identity: the one set, else GuidPrefix and the canvas name.</summary>
        public string Guid
        {
            get => string.IsNullOrEmpty(_guid) ? GuidPrefix + "_" + name : _guid;
            set => _guid = value;
        }

        public virtual string GuidPrefix => "canvas";

        /// <summary>The first node whose GetID is id and that is a T, or null.</summary>
        public T FindNodeOfId<T>(string id) where T : Node
        {
            foreach (Node node in nodes)
            {
                if (node != null && node.GetID == id && node is T found)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public class NodeEditorState
    {
        public NodeCanvas canvas;
    }

    /// <summary>The editor's state: the canvas currently open (set by Node.Create or a test).</summary>
    public static class NodeEditor
    {
        public static NodeEditorState curEditorState = new NodeEditorState();

        public static NodeCanvas curNodeCanvas
        {
            get => curEditorState?.canvas;
            set => (curEditorState ??= new NodeEditorState()).canvas = value;
        }
    }

    public static class NodeEditorCallbacks
    {
        public static event Action<Node> OnAddNode;

        public static void IssueOnAddNode(Node node) => OnAddNode?.Invoke(node);
    }
}
