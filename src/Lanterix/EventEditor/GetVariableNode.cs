/*
 * Editor node that exposes a Variable's current value as data and takes no part in flow. Other
 * nodes pull the value by calling GetValue with output index 0. That call reads the variable at
 * that moment and casts it to the requested type, so each read reflects the latest SetValue from
 * nodes such as the set, increment or decrement variable nodes.
 */
using NodeEditorFramework;
using NodeEditorFramework.Utilities;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.NodeEditor;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    /// <summary>
    /// Node that gets variable.
    /// </summary>
    [Node(false, "Variable Nodes/Get Variable Node", new []{typeof(SystemEvent), typeof(NodeFunction), typeof(SurvivalEvent), typeof(ReportEvent), typeof(ExpeditionEvent), typeof(SystemStatusEvent), typeof(EndGameCanvas), typeof(GoalEditor.Goal), typeof(ConditionEvent)})]
    public class GetVariableNode : EventNode
    {
        #region Public fields

        public const string ID = "EE_GetVariableNode";
        public override string GetID { get { return ID; } }
        
        public Variable Variable { get { return _variable; } }
       
        #endregion

        #region Serialized private fields

        // Variable read on every GetValue call. It has to be assigned before the node is
        // evaluated, or the read throws NullReferenceException.
        [SerializeField] 
        private Variable _variable = null;

        [SerializeField, HideInInspector] 
        private string _previousVarName = null;
        
        [SerializeField]
        private string _eventName = string.Empty;
        
        #endregion
        
        #region Private fields
        
        private const string OUTPUT_DATA_NAME = "Data";
        private const int DATA_OUTPUT_INDEX = 0;
        private const string NODE_NAME = "Get Variable Node";

        #endregion

        // No ports are created here; the node is only a sized rectangle with a name.
        public override Node Create(Vector2 pos)
        {
            GetVariableNode node = CreateInstance<GetVariableNode>();
            
            node.rect = new Rect(pos.x, pos.y, Constants.NODE_SIZE_300, Constants.NODE_SIZE_200);
            node.name = NODE_NAME;
            
            return node;
        }

        // Copies land 20 units right of and below this node, whatever pos is. Only _variable and
        // _eventName carry over.
        public override Node Duplicate(Vector2 pos)
        {
            GetVariableNode node = (GetVariableNode) Create(rect.position + new Vector2(20f, 20f));
            node._variable = this._variable;
            node._eventName = this._eventName;
            return node;
        }

        protected override void NodeEnable()
        {
        }

        protected override void OnNodeValidate()
        {

        }

        protected override void NodeGUI()
        {

        }

        private void CheckLocalVariable()
        {
        }

        private void DrawVariablesKnobes()
        {
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // Only index 0 is valid. Other indices throw NodeOutputNotFoundException carrying this
            // node's ID.
            if(output != DATA_OUTPUT_INDEX)
                throw new NodeOutputNotFoundException(output, ID);
            
            // The value is read afresh on each call rather than cached, so a later change to the
            // variable shows up in the next read.
            return this.CastValue<T>(_variable.GetValue());
        }
        
    }
}
