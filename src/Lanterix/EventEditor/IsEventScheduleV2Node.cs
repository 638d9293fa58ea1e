/*
 * Value node that asks the scheduler whether an event is scheduled, with a choice about counting
 * the current day. Its "LanterixEvent" input gives the event and its "Bool" input gives the
 * include flag. GetValue reads both into fields and returns
 * SchedulerManager.Instance.IsEventScheduled(_event, _includeActualDay) through its one output.
 */
namespace RG.Lanterix.EventEditor
{
    using System;

    using NodeEditorFramework;
    using NodeEditorFramework.Utilities;

    using RG.Lanterix.GoalEditor;
    using RG.Lanterix.NodeEditor;
    using RG.Lanterix.Survival;

    using UnityEngine;

    [Node(false, "Event Nodes/Is Event Scheduled Node", 
        new Type[]
        {
            typeof(SurvivalEvent),
            typeof(ReportEvent),
            typeof(SystemEvent),
            typeof(NodeFunction),
            typeof(SystemStatusEvent),
            typeof(ExpeditionEvent),
            typeof(Goal),
            typeof(ConditionEvent),
    })]
    public class IsEventScheduleV2Node : EventNode
    {
        public const string ID = "EE_IsEventScheduledV2Node";
        private const string NODE_NAME = "Is Event Scheduled Node";

        private const string INCLUDE_ACTUAL_DAY_NAME = "Actual day";
        private const string INPUT_NAME = "Event";
        private const string OUTPUT_NAME = "Is scheduled";

        // Input order follows Create: the event at 0 and the actual-day flag at 1.
        private const int INPUT_EVENT_INDEX = 0;
        private const int INPUT_INCLUDE_ACTUAL_DAY = 1;

        private const int OUTPUT_IS_SCHEDULED_INDEX = 0;

        [SerializeField]
        private SurvivalEvent _event;

        // Defaults to true, so a fresh node counts the actual day the same way the legacy node
        // does; Duplicate copies the current setting.
        [SerializeField]
        private bool _includeActualDay = true;

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            IsEventScheduleV2Node node = CreateInstance<IsEventScheduleV2Node>();
            node.rect = new Rect(pos.x, pos.y, 300, 180);
            node.name = NODE_NAME;
            node.CreateInput(INPUT_NAME, "LanterixEvent");
            node.CreateInput(INCLUDE_ACTUAL_DAY_NAME, "Bool");
            node.CreateOutput(OUTPUT_NAME, "Bool");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            IsEventScheduleV2Node node = (IsEventScheduleV2Node)Create(this.rect.position + new Vector2(20, 20));
            node._event = this._event;
            node._includeActualDay = this._includeActualDay;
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

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            if (output != 0)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            // Both reads happen on every request, so the answer follows the current inputs rather
            // than an earlier call.
            GetInputValue(Inputs[INPUT_EVENT_INDEX], ref this._event, canvas);
            GetInputValue(Inputs[INPUT_INCLUDE_ACTUAL_DAY], ref this._includeActualDay, canvas);

            // For example, an event with the flag set to false is checked with includeActualDay
            // false; what the scheduler counts for the current day is decided inside
            // IsEventScheduled.
            return CastValue<T>(SchedulerManager.Instance.IsEventScheduled(_event, _includeActualDay));
        }
    }
}
