/*
 * Flow node that removes an event from the scheduler and then continues execution. Execute takes
 * the event from the "LanterixEvent" input into _event, passes it to
 * SchedulerManager.Instance.Dechsedule, and then runs whatever LanterixNode is connected to the
 * flow output.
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

    [Node(false, "Event Nodes/Deschedule Node",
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
    public class DescheduleNode : EventNode
    {
        public const string ID = "EE_DescheduleNode";

        private const string NODE_NAME = "Deschedule Node";
        private const string INPUT_FLOW_NAME = "In";
        private const string OUTPUT_FLOW_NAME = "Out";
        private const string LANTERIX_EVENT_INPUT_NAME = "Event";

        // Create adds the output before the event input, but inputs and outputs are indexed
        // separately, so the event input is still input 1 after the flow input.
        private const int INPUT_FLOW_INDEX = 0;
        private const int INPUT_EVENT_INDEX = 1;

        private const int OUTPUT_FLOW_INDEX = 0;

        // Stored event, passed by reference to each execution's input read and copied by
        // Duplicate.
        [SerializeField]
        private SurvivalEvent _event;

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            DescheduleNode node = CreateInstance<DescheduleNode>();
            node.rect = new Rect(pos.x, pos.y, 300, 180);
            node.name = NODE_NAME;
            node.CreateMutliInput(INPUT_FLOW_NAME, "Flow");
            node.CreateOutput(OUTPUT_FLOW_NAME, "Flow");
            node.CreateInput(LANTERIX_EVENT_INPUT_NAME, "LanterixEvent");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            DescheduleNode node = (DescheduleNode)Create(this.rect.position + new Vector2(20, 20));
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

        public override void Execute(NodeCanvas canvas)
        {
            GetInputValue(Inputs[INPUT_EVENT_INDEX], ref this._event, canvas);
            // Descheduling is done before the next node is fetched and executed.
            SchedulerManager.Instance.Dechsedule(this._event);

            // Unlike the deck nodes, no CheckAreAllFlowOutputsConnected call comes first; the
            // connected node is fetched and executed directly.
            LanterixNode outNode = Outputs[OUTPUT_FLOW_INDEX].GetCustomNodeAcrossConnection<LanterixNode>();
            outNode.ExecuteWithErrorHandling(canvas);
        }
    }
}
