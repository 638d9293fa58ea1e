/*
 * Value node with a single event input that returns whether SchedulerManager.Instance reports the
 * event as scheduled, always counting the actual day. Its attribute places it under Legacy with
 * true as the first argument, unlike the other nodes here, and its canvas type list lacks
 * ConditionEvent.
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

    [Node(true, "Legacy/Is Event Scheduled Node",
        new Type[]
        {
            typeof(SurvivalEvent),
            typeof(ReportEvent),
            typeof(SystemEvent),
            typeof(NodeFunction),
            typeof(SystemStatusEvent),
            typeof(ExpeditionEvent),
            typeof(Goal),
        })]
    public class IsEventScheduledNode : EventNode
    {
        public const string ID = "EE_IsEventScheduledNode";
        private const string NODE_NAME = "Is Event Scheduled Node";
        private const string INPUT_NAME = "Event";
        private const string OUTPUT_NAME = "Is scheduled";

        // The event input is the only input and the Bool output the only output, so both are at
        // index 0.
        private const int INPUT_EVENT_INDEX = 0;

        private const int OUTPUT_IS_SCHEDULED_INDEX = 0;

        // Stored event, passed by reference to the input read in GetValue and copied by Duplicate.
        [SerializeField]
        private SurvivalEvent _event;

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            IsEventScheduledNode node = CreateInstance<IsEventScheduledNode>();
            node.rect = new Rect(pos.x, pos.y, 300, 180);
            node.name = NODE_NAME;
            node.CreateInput(INPUT_NAME, "LanterixEvent");
            node.CreateOutput(OUTPUT_NAME, "Bool");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            IsEventScheduledNode node = (IsEventScheduledNode)Create(this.rect.position + new Vector2(20, 20));
            node._event = this._event;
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

            // Read on every request, so a changed connection is picked up.
            GetInputValue(Inputs[INPUT_EVENT_INDEX], ref this._event, canvas);

            // The include-actual-day argument is fixed at true; the V2 node exposes it as an input
            // with the same default.
            return CastValue<T>(SchedulerManager.Instance.IsEventScheduled(_event, true));
        }
    }
}
