/*
 * Data-only node that reports two Bool flags of a SurvivalEvent: whether it was executed, and
 * whether it was executed successfully. GetValue first pulls the event from input 0 into
 * _survivalEvent. It then answers output 0 with WasEventExecuted and output 1 with both flags
 * combined. There is no flow port, so the flags are read at the moment a downstream node asks.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    /// <summary>
    /// Node that checks Was Event Executed flag.
    /// </summary>
    [Node(false, "Event Nodes/Was Event Executed Node", new []{typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(GoalEditor.Goal), typeof(ConditionEvent)})]
    public class WasEventExecutedNode : EventNode
    {
        #region Public fields

        public const string ID = "EE_WasEventExecuted";
        public override string GetID { get { return ID; } }
       
        #endregion

        #region Serialized private fields

        // The event checked by GetValue. A connected input replaces it before each read, and it
        // must be non-null by then or the read throws NullReferenceException.
        [SerializeField]
        private SurvivalEvent _survivalEvent = null;

        #endregion
        
        #region Private fields
        
        private const string NODE_NAME = "Was Event Executed";

        private const string OUTPUT_RESULT_NAME = "Was Executed";
        private const string OUTPUT_SUCCESS_NAME = "Was Successful";

        private const string INPUT_EVENT_NAME = "Survival Event";
        #endregion

        #region Private const fields

        private const int INPUT_EVENT_INDEX = 0;

        private const int OUTPUT_RESULT_INDEX = 0;
        private const int OUTPUT_SUCCESS_INDEX = 1;

        #endregion

        public override Node Create(Vector2 pos)
        {
            WasEventExecutedNode node = CreateInstance<WasEventExecutedNode>();
            
            node.rect = new Rect(pos.x, pos.y, Constants.NODE_SIZE_300, Constants.NODE_SIZE_200);
            node.name = NODE_NAME;
            // One event input at index 0, followed by two Bool outputs: executed at index 0 and
            // successful at index 1.
            node.CreateInput(INPUT_EVENT_NAME, "SurvivalEvent");
            node.CreateOutput(OUTPUT_RESULT_NAME, "Bool");
            node.CreateOutput(OUTPUT_SUCCESS_NAME, "Bool");
            
            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            WasEventExecutedNode node = (WasEventExecutedNode) Create(rect.position + new Vector2(20f, 20f));
            node._survivalEvent = this._survivalEvent;
            
            return node;
        }

        protected override void NodeEnable()
        {
        }

        protected override void NodeGUI()
        {
        }

        protected override void OnNodeValidate()
        {
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // The input is pulled before the switch, so even a request for an unknown output
            // updates _survivalEvent before throwing.
            this.GetInputValue(Inputs[INPUT_EVENT_INDEX], ref _survivalEvent, canvas);
            switch (output)
            {
                case OUTPUT_RESULT_INDEX:
                    // Reflects the flag at call time, so the same node can answer differently
                    // before and after the event runs.
                    return this.CastValue<T>(_survivalEvent.WasEventExecuted);

                case OUTPUT_SUCCESS_INDEX:
                    // Success counts only for an executed event: WasEventExecuted false with
                    // WasEventSuccessful true gives false.
                    return this.CastValue<T>(_survivalEvent.WasEventExecuted && _survivalEvent.WasEventSuccessful);

                default:
                    // Any index other than 0 or 1 raises NotExistingOutputException with this
                    // node's ID.
                    throw new NotExistingOutputException(GetID, output);
            }
        }
    }
}
