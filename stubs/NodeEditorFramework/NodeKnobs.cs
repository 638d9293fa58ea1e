// Stand-in for NodeEditorFramework's knobs: NodeKnob, NodeInput, NodeMultiInput, NodeOutput and their connections.
using System;
using System.Collections.Generic;

namespace NodeEditorFramework
{
    public abstract class NodeKnob
    {
        public string name;
        /// <summary>Connection type id ("Flow", "Bool", ...); see ConnectionTypes.</summary>
        public string typeID;
        /// <summary>The node the knob belongs to.</summary>
        public Node body;

        protected NodeKnob(Node body, string name, string typeID)
        {
            this.body = body;
            this.name = name;
            this.typeID = typeID;
        }

        public abstract bool isConnected { get; }

        /// <summary>Drops every connection of this knob.</summary>
        public abstract void RemoveConnection();

        /// <summary>Disconnects the knob and removes it from its node.</summary>
        public void Delete()
        {
            RemoveConnection();
            body.nodeKnobs.Remove(this);
            body.Inputs.Remove(this as NodeInput);
            body.Outputs.Remove(this as NodeOutput);
        }

        /// <summary>Editor layout only; nothing is drawn.</summary>
        public void HideLayout() { }
    }

    /// <summary>An input: connected to one output (a NodeMultiInput to several).</summary>
    public class NodeInput : NodeKnob
    {
        protected readonly List<NodeOutput> outputs = new List<NodeOutput>();

        public NodeInput(Node body, string name, string typeID) : base(body, name, typeID) { }

        /// <summary>The connected output (the first one of a multi-input), or null.</summary>
        public NodeOutput connection => outputs.Count > 0 ? outputs[0] : null;

        public override bool isConnected => outputs.Count > 0;

        /// <summary>The node on the other side of the connection, or null when unconnected or not a T.</summary>
        public T GetCustomNodeAcrossConnection<T>() where T : Node => connection?.body as T;

        public bool CanApplyConnection(NodeOutput output) => output != null && output.body != body && ConnectionTypes.Fits(output.typeID, typeID);

        /// <summary>Connects output to this input, replacing the old connection of a single input.</summary>
        public void ApplyConnection(NodeOutput output)
        {
            if (!CanApplyConnection(output))
            {
                throw new InvalidOperationException(string.Format("Output \"{0}\" ({1}) cannot connect to input \"{2}\" ({3}) of {4}.",
                    output?.name, output?.typeID, name, typeID, body?.name));
            }
            if (outputs.Contains(output))
            {
                return;
            }
            if (!(this is NodeMultiInput))
            {
                RemoveConnection();
            }
            outputs.Add(output);
            output.connections.Add(this);
        }

        public override void RemoveConnection()
        {
            foreach (NodeOutput output in outputs)
            {
                output.connections.Remove(this);
            }
            outputs.Clear();
        }

        internal void RemoveConnection(NodeOutput output)
        {
            outputs.Remove(output);
            output.connections.Remove(this);
        }
    }

    /// <summary>An input that takes several outputs (flow merging into one node).</summary>
    public class NodeMultiInput : NodeInput
    {
        public NodeMultiInput(Node body, string name, string typeID) : base(body, name, typeID) { }
    }

    /// <summary>An output: feeds any number of inputs.</summary>
    public class NodeOutput : NodeKnob
    {
        public List<NodeInput> connections = new List<NodeInput>();

        public NodeOutput(Node body, string name, string typeID) : base(body, name, typeID) { }

        public override bool isConnected => connections.Count > 0;

        /// <summary>The node of the first connected input, or null when unconnected or not a T.</summary>
        public T GetCustomNodeAcrossConnection<T>() where T : Node => connections.Count > 0 ? connections[0].body as T : null;

        public void ApplyConnection(NodeInput input) => input.ApplyConnection(this);

        public override void RemoveConnection()
        {
            foreach (NodeInput input in connections.ToArray())
            {
                input.RemoveConnection(this);
            }
        }
    }
}
