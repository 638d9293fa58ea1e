using System;
using NodeEditorFramework;
using UnityEngine;

namespace RG.Lanterix.NodeEditor
{
    /// <summary>
    /// Base node class for ALL node-ish editors in this game project.
    /// We want to have centralized control over the nodes in our editors, hence this parent class for all nodes.
    /// </summary>
    public abstract class LanterixNode : Node
    {
        private const string NODE_ALREADY_ON_CANVAS_WARNING_MESSAGE = "There can be only one instance of {0} on this canvas.";
        protected const string FLOW_NODE_PATH = "Flow Nodes/", CONDITION_NODE_PATH = "Condition Nodes/";
        protected const string FLOW_CONNECTION = "Flow", BOOL_CONNECTION = "Bool", INT_CONNECTION = "Int";



        protected LanterixNode() { }



        /// <summary>
        /// Override to true to allow only one instance of this node per canvas.
        /// </summary>
        protected virtual bool IsSingularNode => false;



        protected override void NodeGUI() { }

        /// <summary>
        /// Executes the logic of this node, should be overriden in derived node logic implementation.
        /// Implementation thrown exceptions will be cought by <see cref="ExecuteWithErrorHandling"/> method and rethrown again after the logic is added description.
        /// </summary>
        /// <param name="canvas">An canvas on which this node resides</param>
        public virtual void Execute(NodeCanvas canvas)
        {
            throw new FunctionNotImplementedException(nameof(Execute), GetID);
        }

        /// <summary>
        /// Executes the logic of this node, should be overriden in derived node logic implementation.
        /// Implementation thrown exceptions will be cought by <see cref="ExecuteWithErrorHandling"/> method and rethrown again after the logic is added description.
        /// </summary>
        /// <typeparam name="T">Type that should be returned. Method should throw <see cref="InvalidCastException"/> if it's not possible to cast from value to requested type.</typeparam>
        /// <param name="output">Output from <see cref="NodeEditorFramework.Node.Outputs"/> list.</param>
        public virtual T GetValue<T>(int output, NodeCanvas canvas)
        {
            throw new FunctionNotImplementedException(nameof(GetValue) + "<T>", GetID);
        }

       
        /// <summary>
        /// Records the canvas and then runs Execute. Any error is wrapped once with the node name,
        /// index and event name. An error that is already a LanterixNodeExecutionException is
        /// rethrown unchanged, so nested nodes do not wrap it twice.
        /// </summary>
        public void ExecuteWithErrorHandling(NodeCanvas canvas)
        {
            // Set before Execute so the error message can read parentCanvas.name.
            ParentCanvas = canvas;

            try
            {
                Execute(canvas);
            }
            catch (Exception ex)
            {
                if (ex is LanterixNodeExecutionException)
                {
                    throw;
                }
                
                LanterixNodeExecutionException newEx = new LanterixNodeExecutionException(
                    string.Format("Node \"{0}\", of index \"{1}\", from event \"{2}\", has thrown an exception: \"{3}\".\nStack Trace:\n{4}\n\n",
                    name, 
                    GetNodeNumber(true, canvas), 
                    parentCanvas.name,
                    ex.Message,
                    ex.StackTrace), ex);
                    
                    throw newEx;
            }
        }

        /// <summary>
        /// Same wrapping as ExecuteWithErrorHandling, applied to value reads.
        /// </summary>
        public T GetValueWithErrorHandling<T>(int output, NodeCanvas canvas)
        {
            ParentCanvas = canvas;
            try
            {
                return GetValue<T>(output, canvas);
            }
            catch (Exception ex)
            {
                if (ex is LanterixNodeExecutionException)
                {
                    throw;
                }

                LanterixNodeExecutionException newEx = new LanterixNodeExecutionException(
                    string.Format("Node \"{0}\", of index \"{1}\", from event \"{2}\", has thrown an exception: \"{3}\".\nStack Trace:\n{4}\n\n",
                    name,
                    GetNodeNumber(true, canvas),
                    parentCanvas.name,
                    ex.Message,
                    ex.StackTrace), ex);

                throw newEx;
            }
        }

        public virtual Rect GetNodeRect()
        {
            return rect;
        }



        /// <summary>
        /// Leaves currentValue unchanged when the input is unconnected.
        /// </summary>
        public void GetInputValue<T>(NodeInput input, ref T currentValue, NodeCanvas canvas)
        {
            if (input.isConnected)
            {
                var connectedNode = input.GetCustomNodeAcrossConnection<LanterixNode>();
                currentValue = connectedNode.GetValueWithErrorHandling<T>(GetConnectedoutput(input), canvas);
            }
        }

        /// <summary>
        /// Returns default(T) when the input is unconnected, which is 0 for numbers and null for
        /// references.
        /// </summary>
        public T GetInputValue<T>(NodeInput input, NodeCanvas canvas)
        {
            if (input.isConnected)
            {
                var connectedNode = input.GetCustomNodeAcrossConnection<LanterixNode>();
                return connectedNode.GetValueWithErrorHandling<T>(GetConnectedoutput(input), canvas);
            }
            else
            {
                return default(T);
            }
        }

        /// <summary>
        /// Returns the given fallback when the input is unconnected. Nodes use this to fall back to
        /// values typed into the node.
        /// </summary>
        public T GetInputValue<T>(NodeInput input, T currentValue, NodeCanvas canvas)
        {
            if (input.isConnected)
            {
                var connectedNode = input.GetCustomNodeAcrossConnection<LanterixNode>();
                return connectedNode.GetValueWithErrorHandling<T>(GetConnectedoutput(input), canvas);
            }
            else
            {
                return currentValue;
            }
        }

        /// <summary>
        /// Null gives default(T). A failed unboxing becomes MismatchedOutputTypeException. A boxed
        /// int is not converted to float here, so the requested T must match the boxed type
        /// exactly.
        /// </summary>
        protected T CastValue<T>(object obj)
        {
            if (obj == null)
            {
                return default(T);
            }


            try
            {
                var result = (T)obj;
                return result;
            }
            catch (InvalidCastException)
            {
                throw new MismatchedOutputTypeException(obj.GetType(), typeof(T));
            }
        }

        /// <summary>
        /// The index of the connected output within the other node's Outputs list is what GetValue
        /// receives as its output argument.
        /// </summary>
        protected int GetConnectedoutput(NodeInput input)
        {
            return input.GetCustomNodeAcrossConnection<LanterixNode>().Outputs.IndexOf(input.connection);
        }

        protected override void InitBase()
        {
            // Base setup is skipped for a singular node whose ID is already on the canvas, and
            // only a warning is logged.
            if (IsSingularNode == false || IsNodeAlreadyOnCanvas() == false)
            {
                base.InitBase();
            }
            else
            {
                Debug.LogWarning(string.Format(NODE_ALREADY_ON_CANVAS_WARNING_MESSAGE, GetID));
            }
        }

        /// <summary>
        /// Only outputs of type "Flow" are checked. The first one that is unconnected throws, with
        /// its index.
        /// </summary>
        protected void CheckAreAllFlowOutputsConnected()
        {
            for (var i = 0; i < Outputs.Count; i++)
            {
                if (Outputs[i].isConnected == false && Outputs[i].typeID == "Flow")
                {
                    throw new NodeOutputNotFoundException(i, GetID);
                }
            }
        }

        private bool IsNodeAlreadyOnCanvas()
        {
            // Checks the editor's current canvas, not ParentCanvas.
            for (var i = 0; i < NodeEditorFramework.NodeEditor.curEditorState.canvas.nodes.Count; i++)
            {
                if (NodeEditorFramework.NodeEditor.curEditorState.canvas.nodes[i].GetID.Equals(GetID))
                {
                    return true;
                }
            }

            return false;
        }
    }

    public class LanterixNodeExecutionException : UnityException
    {
        public LanterixNodeExecutionException(string message, Exception innerException) : base(message, innerException) { }
        public LanterixNodeExecutionException(string message) : base(message) { }
    }
}
