/*
 * Data-only node that exposes two Bool flags of an ExpeditionEvent: executed, and executed
 * successfully. Each GetValue call pulls the event from input 0 into _expeditionEvent and then
 * switches on the output index. Index 0 returns WasEventExecuted, and index 1 returns the two
 * flags combined with &&. The answer reflects the event's state at the moment it is requested.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    /// <summary>
    /// Node that checks Was Expedition Executed flag.
    /// </summary>
    [Node(false, "Event Nodes/Was Expedition Executed Node", new []{typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(GoalEditor.Goal), typeof(ConditionEvent)})]
    public class WasExpeditionExecutedNode : EventNode
    {
        #region Public fields

        public const string ID = "EE_WasExpeditionExecuted";
        public override string GetID { get { return ID; } }
       
        #endregion

        #region Serialized private fields

        // Expedition checked on each read. A connected input overwrites it first, and it must be
        // non-null when the flags are read or the read throws NullReferenceException.
        [SerializeField]
        private ExpeditionEvent _expeditionEvent = null;

        #endregion
        
        #region Private fields
        
        private const string NODE_NAME = "Was Expedition Executed";

        private const string OUTPUT_RESULT_NAME = "Was Executed";
        private const string OUTPUT_SUCCESS_NAME = "Was Successful";

        private const string INPUT_EVENT_NAME = "Expedition Event";
        #endregion

        #region Private const fields

        private const int INPUT_EVENT_INDEX = 0;

        private const int OUTPUT_RESULT_INDEX = 0;
        private const int OUTPUT_SUCCESS_INDEX = 1;

        #endregion

        public override Node Create(Vector2 pos)
        {
            WasExpeditionExecutedNode node = CreateInstance<WasExpeditionExecutedNode>();
            
            node.rect = new Rect(pos.x, pos.y, Constants.NODE_SIZE_300, Constants.NODE_SIZE_200);
            node.name = NODE_NAME;
            // The expedition input becomes index 0, and the outputs are created in order, giving
            // executed 0 and successful 1.
            node.CreateInput(INPUT_EVENT_NAME, "ExpeditionEvent");
            node.CreateOutput(OUTPUT_RESULT_NAME, "Bool");
            node.CreateOutput(OUTPUT_SUCCESS_NAME, "Bool");
            
            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            WasExpeditionExecutedNode node = (WasExpeditionExecutedNode) Create(rect.position + new Vector2(20f, 20f));
            // The copy keeps the same expedition and appears 20 units right and down; pos is not
            // used.
            node._expeditionEvent = this._expeditionEvent;
            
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
            // The pull happens for every request, including one with an invalid index that then
            // throws.
            this.GetInputValue(Inputs[INPUT_EVENT_INDEX], ref _expeditionEvent, canvas);
            switch (output)
            {
                case OUTPUT_RESULT_INDEX:
                    // True as soon as the expedition's executed flag is set, whatever its outcome.
                    return this.CastValue<T>(_expeditionEvent.WasEventExecuted);

                case OUTPUT_SUCCESS_INDEX:
                    // The executed flag gates success: a successful flag on an unexecuted
                    // expedition still returns false.
                    return this.CastValue<T>(_expeditionEvent.WasEventExecuted && _expeditionEvent.WasEventSuccessful);

                default:
                    // Indices other than 0 and 1 throw NotExistingOutputException naming this
                    // node's ID.
                    throw new NotExistingOutputException(GetID, output);
            }
        }
    }
}
