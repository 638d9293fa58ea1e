/*
 * Flow node for condition event canvases. It sets the event's result to false and, when the event
 * is scheduled, asks the scheduler to reschedule it within a min-to-max range. The inputs are flow
 * at 0, the force flag at 1, min at 2 and max at 3, matching the index constants. Execute reads
 * the three values into serialized fields and passes them to
 * SchedulerManager.Instance.RescheduleEvent.
 */
using RG.Lanterix.EventEditor;
using NodeEditorFramework;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    [Node(false,
        FLOW_NODE_PATH + "Reschedule Node",
        new System.Type[] { typeof(ConditionEvent) }
    )]
    public class RescheduleNode : FlowNode
    {
        #region constant

        public const string ID = "CE_RescheduleNode";

        private const int INPUT_FLOW_INDEX = 0;
        private const int FORCE_SCHEDULE_INDEX = 1;
        private const int INPUT_MIN_INDEX = 2;
        private const int INPUT_MAX_INDEX = 3;

        private const string NODE_NAME = "Reschedule Node";
        private const string INPUT_FLOW_NAME = "In";
        private const string FORCE_SCHEDULE_INPUT_NAME = "Force Schedule";
        private const string MIN_INPUT_NAME = "Min";
        private const string MAX_INPUT_NAME = "Max";

        // The force flag read at index 1 and passed as the scheduler call's third argument.
        [SerializeField] private bool _forceSchedule;

        private const int MINIMAL_DAY_VALUE = 1;
        // Both bounds start at 1 on a new node.
        [SerializeField] private int _min = MINIMAL_DAY_VALUE;
        [SerializeField] private int _max = MINIMAL_DAY_VALUE;

        #endregion constant

        #region IEventNode

        public override string GetID { get { return ID; } }

        #endregion IEventNode

        #region NodeEditorFramework

        public override Node Create(Vector2 pos)
        {
            RescheduleNode node = CreateInstance<RescheduleNode>();
            node.rect = new Rect(pos.x,
                                 pos.y,
                                 200,
                                 200);
            node.name = NODE_NAME;

            node.CreateMutliInput(INPUT_FLOW_NAME, FLOW_CONNECTION);
            node.CreateInput(FORCE_SCHEDULE_INPUT_NAME, BOOL_CONNECTION);
            node.CreateInput(MIN_INPUT_NAME, INT_CONNECTION);
            node.CreateInput(MAX_INPUT_NAME, INT_CONNECTION);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The copy sits at this node's position offset by (20, 20) and keeps both bounds and
            // the force flag.
            RescheduleNode node = (RescheduleNode)Create(rect.position + new Vector2(20, 20));

            node._min = _min;
            node._max = _max;
            node._forceSchedule = _forceSchedule;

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

        public override void Execute(NodeCanvas canvas)
        {
            // The cast matches only ConditionEvent canvases, the single canvas type in the
            // attribute.
            ConditionEvent e = (ConditionEvent)canvas;

            // Result is cleared before the check, so it is false after Execute whether or not a
            // reschedule happens.
            e.Result = false;

            // Inputs are read only for a scheduled event. Otherwise the fields keep their previous
            // values and no scheduler call is made.
            if (e.IsEventScheduled)
            {
                GetInputValue<int>(Inputs[INPUT_MIN_INDEX], ref _min, canvas);
                GetInputValue<int>(Inputs[INPUT_MAX_INDEX], ref _max, canvas);
                GetInputValue<bool>(Inputs[FORCE_SCHEDULE_INDEX], ref _forceSchedule, canvas);

                // The values go to the scheduler as read, in the order min, max, force. For
                // example, 2, 5 and false are passed unchanged.
                SchedulerManager.Instance.RescheduleEvent(_min, _max, _forceSchedule);
            }
        }

        #endregion NodeEditorFramework
    }
}
