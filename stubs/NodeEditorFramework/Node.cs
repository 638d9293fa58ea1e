// Stand-in for NodeEditorFramework's Node: the runtime part of a graph node (knobs, canvas, factories); no editor GUI.
//
// Building a graph in code, as a canvas asset would hold it:
//   var canvas = ScriptableObject.CreateInstance<SurvivalEvent>();
//   var start = Node.Create<OnPrepareNode>(Vector2.zero, canvas);     // the node's own Create(pos), then added to canvas.nodes
//   var end = (EndFlowNode)ScriptableObject.CreateInstance<EndFlowNode>().Create(Vector2.zero);
//   canvas.nodes.Add(end);                                             // the same without the factory
//   start.Outputs[0].ApplyConnection(end.Inputs[0]);                   // output -> input; the type ids must fit (see ConnectionTypes)
//   canvas.FindNodeOfId<EventNode>(OnPrepareNode.ID);
// Inputs and Outputs are in the order the node's Create made them; an output may feed many inputs, an input has one
// output unless it is a NodeMultiInput. Node.Create<T> needs a canvas and makes it the editor's current one (NodeEditor.curNodeCanvas).
using System.Collections.Generic;
using UnityEngine;

namespace NodeEditorFramework
{
    public abstract class Node : ScriptableObject
    {
        public enum EMessageType { INFO, WARNING, ERROR }

        public Rect rect;
        /// <summary>Every knob of the node, inputs and outputs.</summary>
        public List<NodeKnob> nodeKnobs = new List<NodeKnob>();
        public List<NodeInput> Inputs = new List<NodeInput>();
        public List<NodeOutput> Outputs = new List<NodeOutput>();

        [SerializeField]
        private NodeCanvas _canvas;

        /// <summary>The canvas the node runs on; parentCanvas is the same canvas.</summary>
        public NodeCanvas ParentCanvas { get => _canvas; set => _canvas = value; }
        public NodeCanvas parentCanvas { get => _canvas; set => _canvas = value; }

        public abstract string GetID { get; }

        /// <summary>Makes a new node of this kind at pos, with its knobs.</summary>
        public abstract Node Create(Vector2 pos);

        public virtual Node Duplicate(Vector2 pos) => Create(pos);

        protected abstract void NodeGUI();
        protected virtual void NodeEnable() { }
        protected virtual void OnNodeValidate() { }
        protected virtual int GetCurrentNodeVersion() => 1;
        protected virtual void OnRecreate(Vector2 pos) { }
        protected virtual GUIStyle HeaderBox => NodeEditorGUI.nodeBox;
        protected virtual GUIStyle HeaderBoxBold => NodeEditorGUI.nodeBoxBold;

        /// <summary>Puts the node on the editor's current canvas and enables it.</summary>
        protected virtual void InitBase()
        {
            NodeCanvas canvas = NodeEditor.curNodeCanvas;
            if (canvas != null && !canvas.nodes.Contains(this))
            {
                canvas.nodes.Add(this);
            }
            ParentCanvas = canvas;
            NodeEnable();
            NodeEditorCallbacks.IssueOnAddNode(this);
        }

        /// <summary>
        /// Creates a node of type T as the editor does: T's Create(pos), then InitBase on canvas (made the current
        /// canvas). A singular node already on the canvas is returned without being added.
        /// </summary>
        public static T Create<T>(Vector2 pos, NodeCanvas canvas) where T : Node
        {
            NodeEditor.curNodeCanvas = canvas;
            T prototype = CreateInstance<T>();
            Node node = prototype.Create(pos);
            if (node != prototype)
            {
                DestroyImmediate(prototype);
            }
            node.InitBase();
            return (T)node;
        }

        #region Knobs

        public NodeInput CreateInput(string inputName, string typeID) => AddKnob(new NodeInput(this, inputName, typeID), Inputs);

        public NodeMultiInput CreateMutliInput(string inputName, string typeID) => AddKnob(new NodeMultiInput(this, inputName, typeID), Inputs);

        public NodeOutput CreateOutput(string outputName, string typeID) => AddKnob(new NodeOutput(this, outputName, typeID), Outputs);

        /// <summary>
        /// Gives the output named formerName (or outputName when null) the new name and type, keeping its place and
        /// connections; creates it when the node has none.
        /// </summary>
        protected NodeOutput RecreateOutput(string outputName, string typeID, string formerName)
        {
            NodeOutput output = Outputs.Find(o => o.name == (formerName ?? outputName));
            if (output == null)
            {
                return CreateOutput(outputName, typeID);
            }
            output.name = outputName;
            output.typeID = typeID;
            return output;
        }

        private T AddKnob<T, TList>(T knob, List<TList> list) where T : TList where TList : NodeKnob
        {
            list.Add(knob);
            nodeKnobs.Add(knob);
            return knob;
        }

        #endregion

        /// <summary>
        /// Index of this node among the canvas's nodes (only those with the same ID when sameTypeOnly), or -1.
        /// </summary>
        public int GetNodeNumber(bool sameTypeOnly, NodeCanvas canvas)
        {
            if (canvas == null)
            {
                return -1;
            }
            int number = 0;
            foreach (Node node in canvas.nodes)
            {
                if (node == this)
                {
                    return number;
                }
                if (node != null && (!sameTypeOnly || node.GetID == GetID))
                {
                    number++;
                }
            }
            return -1;
        }

        public void LogMessage(string message, EMessageType type)
        {
            string text = string.Format("{0} ({1}): {2}", name, GetID, message);
            switch (type)
            {
                case EMessageType.ERROR: Debug.LogError(text); break;
                case EMessageType.WARNING: Debug.LogWarning(text); break;
                default: Debug.Log(text); break;
            }
        }
    }
}
