/*
 * Flow node that writes a value into a Variable and then continues the flow. Execute starts from
 * the serialized _data and replaces it with the value from input 1 only when the node has that
 * many inputs. It then stores the result with SetValue and runs the next node. GetValue reads the
 * variable's current value on demand, so data taken from this node reflects the last write.
 */
using NodeEditorFramework;
using NodeEditorFramework.Utilities;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.NodeEditor;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    /// <summary>
    /// Node that sets variable.
    /// </summary>
    [Node(false, "Variable Nodes/Set Variable Node", new []{typeof(SystemEvent), typeof(NodeFunction), typeof(SurvivalEvent), typeof(ReportEvent), typeof(ExpeditionEvent), typeof(SystemStatusEvent), typeof(EndGameCanvas), typeof(GoalEditor.Goal)})]
    public class SetVariableNode : EventNode
    {
        #region Public fields

        public const string ID = "EE_SetVariableNode";
        public override string GetID { get { return ID; } }
        
        public Variable Variable { get { return _variable; } }
       
        #endregion

        #region Serialized private fields

        // Variable overwritten on every Execute. It must be assigned, or SetValue throws
        // NullReferenceException.
        [SerializeField] 
        private Variable _variable = null;

        // Fallback value written when no data input exists. Its type is object, so any value type
        // or reference can reach SetValue.
        [SerializeField]
        private object _data = null;
        
        [SerializeField] 
        private string _previousVarName = null;
        
        [SerializeField]
        private string _eventName = string.Empty;
        
        #endregion
        
        #region Private fields
        
        private const int INPUT_INDEX_FLOW = 0;
        private const int OUTPUT_INDEX_FLOW = 0;
        private const int DATA_INPUT_INDEX = 1;
        private const int DATA_OUTPUT_INDEX = 1;
        
        private const string NODE_NAME = "Set Variable Node";

        private const string IN_NAME = "In";
        private const string OUT_NAME = "Out";
        private const string INPUT_DATA_NAME = "Data";
        private const string OUTPUT_DATA_NAME = "Data output";

        #endregion

        // Only the flow input and flow output are made, so Inputs.Count is 1 for a node built
        // here.
        public override Node Create(Vector2 pos)
        {
            SetVariableNode node = CreateInstance<SetVariableNode>();
            
            node.rect = new Rect(pos.x, pos.y, Constants.NODE_SIZE_300, Constants.NODE_SIZE_200);
            node.name = NODE_NAME;
            node.CreateMutliInput(IN_NAME, "Flow");
            node.CreateOutput(OUT_NAME, "Flow");
            
            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The copy shares _variable and _data and sits 20 units right and down; pos is unused.
            SetVariableNode node = (SetVariableNode) Create(rect.position + new Vector2(20f, 20f));
            node._variable = this._variable;
            node._data = this._data;
            node._previousVarName = this._previousVarName;
            return node;
        }

        protected override void NodeEnable()
        {
        }

        private void DrawVariablesKnobes()
        {
        }

        protected override void NodeGUI()
        {

        }

        private void CheckLocalVariables()
        {
        }

        protected override void OnNodeValidate()
        {

        }

        public override void Execute(NodeCanvas canvas)
        {
            // Starts from the serialized fallback so a node without a data input still writes
            // something.
            object input = _data;
            // The guard avoids indexing past the input list. With only the flow input (Count 1),
            // it is false and _data is written unchanged.
            if (Inputs.Count > DATA_INPUT_INDEX)
                this.GetInputValue(Inputs[DATA_INPUT_INDEX], ref input, canvas);
            // No type check is done here; whatever object arrives is handed to SetValue.
            _variable.SetValue(input);

            // Flow continues after the write, so later nodes read the new value.
            Outputs[OUTPUT_INDEX_FLOW].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // Index 1 is the only answered output; others throw NodeOutputNotFoundException.
            if(output != DATA_OUTPUT_INDEX)
                throw new NodeOutputNotFoundException(output, ID);

            return this.CastValue<T>(_variable.GetValue());
        }
    }
}
