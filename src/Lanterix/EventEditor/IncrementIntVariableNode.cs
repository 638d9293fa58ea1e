/*
 * Editor node that raises an int Variable by one when flow reaches it and then runs the next node.
 * Execute unboxes the stored value to int, stores the value plus one back through SetValue and
 * follows its flow output. GetValue gives other nodes the variable's current value on the data
 * output index. Duplicate copies the variable and previous name onto a new node created next to
 * this one.
 */
using NodeEditorFramework;
using NodeEditorFramework.Utilities;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.NodeEditor;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    /// <summary>
    /// Node that increments variable.
    /// </summary>
    [Node(false, "Variable Nodes/Increment Int Variable Node", new []{typeof(SystemEvent), typeof(NodeFunction), typeof(SurvivalEvent), typeof(ReportEvent), typeof(ExpeditionEvent), typeof(SystemStatusEvent), typeof(EndGameCanvas), typeof(GoalEditor.Goal)})]
    public class IncrementIntVariableNode : EventNode
    {
        #region Public fields

        // Identifier reported by GetID and included in NodeOutputNotFoundException.
        public const string ID = "EE_IncrementIntVariableNode";
        public override string GetID { get { return ID; } }
        
        public Variable Variable { get { return _variable; } }
       
        #endregion

        #region Serialized private fields

        // Variable raised by Execute and read by GetValue. It has to be assigned before either is
        // called, or the call throws NullReferenceException.
        [SerializeField] 
        private Variable _variable = null;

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
        
        private const string NODE_NAME = "Increment Int Variable Node";

        private const string IN_NAME = "In";
        private const string OUT_NAME = "Out";
        private const string OUTPUT_DATA_NAME = "Data output";

        #endregion

        // Only the flow ports are built: the multi input at index 0 and the flow output at index
        // 0.
        public override Node Create(Vector2 pos)
        {
            IncrementIntVariableNode node = CreateInstance<IncrementIntVariableNode>();
            
            node.rect = new Rect(pos.x, pos.y, Constants.NODE_SIZE_300, Constants.NODE_SIZE_200);
            node.name = NODE_NAME;
            node.CreateMutliInput(IN_NAME, "Flow");
            node.CreateOutput(OUT_NAME, "Flow");
            
            return node;
        }

        // The copy is placed 20 units right and down of this node, not at pos. It shares _variable
        // and _previousVarName.
        public override Node Duplicate(Vector2 pos)
        {
            IncrementIntVariableNode node = (IncrementIntVariableNode) Create(rect.position + new Vector2(20f, 20f));
            node._variable = this._variable;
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
            // Unboxing needs a boxed int. A value stored as any other type, even a long or float,
            // throws InvalidCastException here.
            int value = (int)_variable.GetValue();
            // Pre-increment passes the raised number, so a stored 7 becomes 8. At int.MaxValue,
            // the default unchecked arithmetic wraps to int.MinValue.
            _variable.SetValue(++value);

            // The write happens before flow moves on, so the next node reads the incremented
            // value.
            Outputs[OUTPUT_INDEX_FLOW].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // Requests for any index other than the data output throw.
            if(output != DATA_OUTPUT_INDEX)
                throw new NodeOutputNotFoundException(output, ID);

            return this.CastValue<T>(_variable.GetValue());
        }
    }
}
