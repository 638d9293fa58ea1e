/*
 * Schedules a LanterixEvent through SchedulerManager when the graph runs, then continues to the
 * node on its Out port. Unlike ScheduleNode, it has an Event input at index 1. That moves Force
 * Schedule, Min and Max to indexes 2 to 4 and the first per-parameter input to index 5. Create
 * lays out the ports, Duplicate copies every setting, and Execute reads all inputs into the node's
 * fields before scheduling.
 */
using NodeEditorFramework;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(true, "Legacy/Schedule Node", typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(Goal), typeof(ConditionEvent))]
    public class ScheduleV2Node : EventNode
    {
        public const string ID = "EE_ScheduleV2Node";
        public override string GetID { get { return ID; } }

        [SerializeField]
        LanterixEvent _event;
        LanterixEvent _previousEvent;

        [SerializeField]
        int _min = 1;
        [SerializeField]
        int _max = 1;
        [SerializeField]
        List<CharacterParameter> _charactersParameters;
        [SerializeField]
        List<ItemParameter> _itemsParameters;
        [SerializeField]
        bool _forceSchedule;


        const int MINIMAL_DAY_VALUE = 0;
        const int INPUT_FLOW_INDEX = 0;
        /// <summary>
        /// These indexes must follow the order in Create: In 0, Event 1, Force Schedule 2, Min 3,
        /// Max 4.
        /// </summary>
        const int INPUT_EVENT_INDEX = 1;
        const int FORCE_SCHEDULE_INDEX = 2;
        const int INPUT_MIN_INDEX = 3;
        const int INPUT_MAX_INDEX = 4;
        /// <summary>
        /// Example: with three characters and two items, characters are read from Inputs[5] to
        /// Inputs[7] and items from Inputs[8] and Inputs[9].
        /// </summary>
        const int OFFSET = 5;

        const string NODE_NAME = "Schedule Node";
        const string INPUT_FLOW_NAME = "In";
        const string INPUT_EVENT_NAME = "Event";
        const string FORCE_SCHEDULE_INPUT_NAME = "Force Schedule";
        const string MIN_INPUT_NAME = "Min";
        const string MAX_INPUT_NAME = "Max";
        const string OUTPUT_FLOW_NAME = "Out";

        public override Node Create(Vector2 pos)
        {
            ScheduleV2Node node = CreateInstance<ScheduleV2Node>();
            node.rect = new Rect(pos.x, pos.y, 300, 200);

            node.name = NODE_NAME;
            node.CreateMutliInput(INPUT_FLOW_NAME, Conditions.ConnectionType.Flow);
            // Adding this port second is what moves every later index up by one compared with
            // ScheduleNode.
            node.CreateInput(INPUT_EVENT_NAME, Conditions.ConnectionType.LanterixEvent);
            node.CreateInput(FORCE_SCHEDULE_INPUT_NAME, Conditions.ConnectionType.Bool);
            node.CreateInput(MIN_INPUT_NAME, Conditions.ConnectionType.Int);
            node.CreateInput(MAX_INPUT_NAME, Conditions.ConnectionType.Int);
            node.CreateOutput(OUTPUT_FLOW_NAME, Conditions.ConnectionType.Flow);

            node._previousEvent = node._event;
            node._charactersParameters = new List<CharacterParameter>();
            node._itemsParameters = new List<ItemParameter>();

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // Placed 20 units from this node's own rect; pos is not used.
            ScheduleV2Node node = (ScheduleV2Node)Create(rect.position + new Vector2(20, 20));

            node._min = _min;
            node._max = _max;
            node._forceSchedule = _forceSchedule;
            node._event = _event;
            node._previousEvent = _previousEvent;
            // Only the references are copied, so both nodes work on the same parameter lists and
            // objects.
            node._charactersParameters = _charactersParameters;
            node._itemsParameters = _itemsParameters;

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
            List<CharacterParameter> charactersParameters = new List<CharacterParameter>();
            for (var i = 0; i < _charactersParameters.Count; i++)
            {
                // Writes into the Character field of the stored parameter object. The list passed
                // to Schedule holds those same objects.
                GetInputValue<Character>(Inputs[OFFSET + i], ref _charactersParameters[i].Character, canvas);
                charactersParameters.Add(_charactersParameters[i]);
            }

            // Item inputs start right after the last character input.
            var offset = OFFSET + _charactersParameters.Count;
            List<ItemParameter> itemsParameters = new List<ItemParameter>();
            for (var i = 0; i < _itemsParameters.Count; i++)
            {
                GetInputValue<IItem>(Inputs[offset + i], ref _itemsParameters[i].Item, canvas);
                itemsParameters.Add(_itemsParameters[i]);
            }

            GetInputValue<int>(Inputs[INPUT_MIN_INDEX], ref _min, canvas);
            GetInputValue<int>(Inputs[INPUT_MAX_INDEX], ref _max, canvas);
            GetInputValue<bool>(Inputs[FORCE_SCHEDULE_INDEX], ref _forceSchedule, canvas);
            // The event is read by ref into _event before Schedule, so the call uses the event
            // read in this run.
            GetInputValue<LanterixEvent>(Inputs[INPUT_EVENT_INDEX], ref _event, canvas);


            // Passes the force flag but, unlike ScheduleV3Node, no ignore-condition flag.
            SchedulerManager.Instance.Schedule(_event, _min, _max, itemsParameters, charactersParameters, _forceSchedule);
            Outputs[0].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
