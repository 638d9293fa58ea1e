/*
 * Holds four graph nodes that each change game state when run and then hand control to the node
 * wired to their Out port. ScheduleV3Node schedules a LanterixEvent through SchedulerManager,
 * taking the event, two flags, min, max, characters and items from inputs. SetDayTitleNode sets
 * EndOfDayManager's day title. SetTooltipTermNode writes a localized string into a TooltipTerm.
 * SetPlanetLandingAnimationNode sets LandedOnPlanet to the inverse of its input. In each node,
 * Create lays out ports in the order the index constants assume, and Execute reads those ports
 * into serialized fields before acting.
 */
using I2.Loc;
using NodeEditorFramework;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Event Nodes/Schedule Node", typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(Goal), typeof(ConditionEvent))]
    public class ScheduleV3Node : EventNode
    {
        public const string ID = "EE_ScheduleV3Node";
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

        /// <summary>
        /// Read from its own Bool input and passed to Schedule as the last argument, after the
        /// force flag.
        /// </summary>
        [SerializeField]
        private bool _ignoreCondition;


        const int MINIMAL_DAY_VALUE = 0;
        const int INPUT_FLOW_INDEX = 0;
        /// <summary>
        /// These indexes mirror the order in Create: In 0, Event 1, Force Schedule 2, Ignore
        /// condition 3, Min 4, Max 5. Adding or reordering a port in Create without updating them
        /// shifts every read in Execute.
        /// </summary>
        const int INPUT_EVENT_INDEX = 1;
        const int FORCE_SCHEDULE_INDEX = 2;
        const int IGNORE_CONDITION_INDEX = 3;
        const int INPUT_MIN_INDEX = 4;
        const int INPUT_MAX_INDEX = 5;
        /// <summary>
        /// Index of the first per-parameter input. Example: with two characters and one item,
        /// characters come from Inputs[6] and Inputs[7] and the item from Inputs[8].
        /// </summary>
        const int OFFSET = 6;

        const string NODE_NAME = "Schedule Node";
        const string INPUT_FLOW_NAME = "In";
        const string INPUT_EVENT_NAME = "Event";
        const string FORCE_SCHEDULE_INPUT_NAME = "Force Schedule";
        const string IGNORE_CONDITION_INPUT_NAME = "Ignore conditiom";
        const string MIN_INPUT_NAME = "Min";
        const string MAX_INPUT_NAME = "Max";
        const string OUTPUT_FLOW_NAME = "Out";

        public override Node Create(Vector2 pos)
        {
            ScheduleV3Node node = CreateInstance<ScheduleV3Node>();
            node.rect = new Rect(pos.x, pos.y, 300, 200);

            node.name = NODE_NAME;
            node.CreateMutliInput(INPUT_FLOW_NAME, Conditions.ConnectionType.Flow);
            // Execute reads this port by ref into _event before scheduling, so the event can be
            // supplied by a connection rather than only set on the node.
            node.CreateInput(INPUT_EVENT_NAME, Conditions.ConnectionType.LanterixEvent);
            node.CreateInput(FORCE_SCHEDULE_INPUT_NAME, Conditions.ConnectionType.Bool);
            node.CreateInput(IGNORE_CONDITION_INPUT_NAME, Conditions.ConnectionType.Bool);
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
            // The copy is offset from this node's own rect; pos is not used.
            ScheduleV3Node node = (ScheduleV3Node)Create(rect.position + new Vector2(20, 20));

            node._min = _min;
            node._max = _max;
            node._forceSchedule = _forceSchedule;
            node._event = _event;
            node._previousEvent = _previousEvent;
            // The lists are shared by reference with the original, so parameter objects edited
            // through one node are seen by the other.
            node._charactersParameters = _charactersParameters;
            node._itemsParameters = _itemsParameters;
            node._ignoreCondition = _ignoreCondition;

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
                // Fills the Character of the stored parameter object in place. The list given to
                // Schedule holds those same objects.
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

            // All scalar inputs, including the event, are read before Schedule. Each read targets
            // its own field, so their order among themselves does not matter, but all of them must
            // come before the call.
            GetInputValue<int>(Inputs[INPUT_MIN_INDEX], ref _min, canvas);
            GetInputValue<int>(Inputs[INPUT_MAX_INDEX], ref _max, canvas);
            GetInputValue<bool>(Inputs[FORCE_SCHEDULE_INDEX], ref _forceSchedule, canvas);
            GetInputValue<LanterixEvent>(Inputs[INPUT_EVENT_INDEX], ref _event, canvas);
            GetInputValue<bool>(Inputs[IGNORE_CONDITION_INDEX], ref _ignoreCondition, canvas);


            // Schedule receives both the force flag and the ignore-condition flag read in this
            // run.
            SchedulerManager.Instance.Schedule(_event, _min, _max, itemsParameters, charactersParameters, _forceSchedule, _ignoreCondition);
            Outputs[0].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }

    [Node(false, "Utility Nodes/Set Day Title Node", typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent))]
    public class SetDayTitleNode : EventNode
    {
        public const string ID = "EE_setDayTitleNode";
        public override string GetID { get { return ID; } }

        /// <summary>
        /// Holds the title last read from the Title input and is copied by Duplicate.
        /// </summary>
        [SerializeField] LocalizedString _valueToSet;

        private const int FLOW_INPUT_INDEX = 0;
        private const int OUTPUT_OUT_INDEX = 0;
        /// <summary>
        /// Title is input 1, after the In flow input. Out is output 0.
        /// </summary>
        private const int VALUE_INPUT_INDEX = 1;

        const string NODE_NAME = "Set day title";
        const string OUTPUT_NAME = "Out";
        const string FLOW_INPUT_NAME = "In";
        const string VALUE_INPUT_NAME = "Title";

        public override Node Create(Vector2 pos)
        {
            SetDayTitleNode node = CreateInstance<SetDayTitleNode>();
            node.rect = new Rect(pos.x, pos.y, 250, 40);

            node.name = NODE_NAME;
            node.CreateMutliInput(FLOW_INPUT_NAME, Conditions.ConnectionType.Flow);
            node.CreateInput(VALUE_INPUT_NAME, Conditions.ConnectionType.LocalizedString);
            node.CreateOutput(OUTPUT_NAME, Conditions.ConnectionType.Flow);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            SetDayTitleNode node = (SetDayTitleNode)Create(rect.position + new Vector2(20, 20));

            node._valueToSet = _valueToSet;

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
            // The title is read into the field first, so EndOfDayManager receives the value from
            // this run's connection.
            GetInputValue<LocalizedString>(Inputs[VALUE_INPUT_INDEX], ref _valueToSet, canvas);

            EndOfDayManager.Instance.DayTitle = _valueToSet;

            // Called after the title is set and before control moves to the next node.
            CheckAreAllFlowOutputsConnected();
            
            Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }

    [Node(false, "Utility Nodes/Set TooltipTerm Node", typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent))]
    public class SetTooltipTermNode : EventNode
    {
        public const string ID = "EE_setTooltipTermNode";
        public override string GetID { get { return ID; } }

        [SerializeField] LocalizedString _valueToSet;
        /// <summary>
        /// The TooltipTerm whose Term is overwritten. It comes from input 1 at run time.
        /// </summary>
        [SerializeField] RG.Lanterix.Common.TooltipTerm _tooltipTerm;

        private const int FLOW_INPUT_INDEX = 0;
        private const int OUTPUT_OUT_INDEX = 0;
        private const int TOOLTIP_TERM_INPUT_INDEX = 1;
        /// <summary>
        /// These indexes match the order in Create: Tooltip term is 1 and Value to set is 2.
        /// Swapping the two CreateInput calls would swap what Execute reads.
        /// </summary>
        private const int VALUE_INPUT_INDEX = 2;

        const string NODE_NAME = "Set tooltip term";
        const string OUTPUT_NAME = "Out";
        const string FLOW_INPUT_NAME = "In";
        const string TOOLTIP_TERM_INPUT_NAME = "Tooltip term";
        const string VALUE_INPUT_NAME = "Value to set";

        public override Node Create(Vector2 pos)
        {
            SetTooltipTermNode node = CreateInstance<SetTooltipTermNode>();
            node.rect = new Rect(pos.x, pos.y, 250, 40);

            node.name = NODE_NAME;
            node.CreateMutliInput(FLOW_INPUT_NAME, Conditions.ConnectionType.Flow);
            node.CreateInput(TOOLTIP_TERM_INPUT_NAME, Conditions.ConnectionType.TooltipTerm);
            node.CreateInput(VALUE_INPUT_NAME, Conditions.ConnectionType.LocalizedString);
            node.CreateOutput(OUTPUT_NAME, Conditions.ConnectionType.Flow);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
           SetTooltipTermNode node = (SetTooltipTermNode)Create(rect.position + new Vector2(20, 20));

            node._valueToSet = _valueToSet;
            node._tooltipTerm = _tooltipTerm;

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
            // The target term is read first, then the value. Both must be read before the
            // assignment below uses them.
            GetInputValue<Common.TooltipTerm>(Inputs[TOOLTIP_TERM_INPUT_INDEX], ref _tooltipTerm, canvas);
            GetInputValue<LocalizedString>(Inputs[VALUE_INPUT_INDEX], ref _valueToSet, canvas);


            // Assigns the localized string to the Term of the TooltipTerm held in _tooltipTerm.
            _tooltipTerm.Term = _valueToSet;
            CheckAreAllFlowOutputsConnected();

            Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }

    [Node(false, "Utility Nodes/Set Planet Landing Animation Node", typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(ExpeditionEvent), typeof(SystemStatusEvent))]
    public class SetPlanetLandingAnimationNode : LanterixNode
    {
        public const string ID = "PE_SetPlanetLandingAnimationNode";
        public override string GetID { get { return ID; } }

        /// <summary>
        /// Defaults to true, so unless the input supplies something else, Execute sets
        /// LandedOnPlanet to false.
        /// </summary>
        [SerializeField]
        private bool _showAnimation = true;

        public const string NODE_NAME = "Set Planet Landing Animation";

        private const int INPUT_FLOW_INDEX = 0;
        private const int INPUT_SHOW_ANIM_INDEX = 1;
        private const int OUTPUT_FLOW_INDEX = 0;

        private const string INPUT_FLOW_NAME = "In";
        private const string OUTPUT_FLOW_NAME = "Out";
        private const string INPUT_SHOW_ANIM_NAME = "Show Animation";

        public override Node Create(Vector2 pos)
        {
            SetPlanetLandingAnimationNode node = ScriptableObject.CreateInstance<SetPlanetLandingAnimationNode>();
            node.rect = new Rect(pos.x, pos.y, 200, 100);
            node.name = NODE_NAME;
            node.CreateInput(INPUT_FLOW_NAME, Conditions.ConnectionType.Flow);
            node.CreateInput(INPUT_SHOW_ANIM_NAME, Conditions.ConnectionType.Bool);
            node.CreateOutput(OUTPUT_FLOW_NAME, Conditions.ConnectionType.Flow);
            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // Offsets the copy from pos, unlike the other nodes here, which offset from their own
            // rect.
            var node = (SetPlanetLandingAnimationNode)this.Create(pos + new Vector2(20, 20));
            node._showAnimation = this._showAnimation;
            return node;
        }

        protected override void NodeEnable()
        {
        }

        protected override void NodeGUI()
        {
        }

        public override void Execute(NodeCanvas canvas)
        {
            // The type argument is inferred as bool from the _showAnimation field.
            GetInputValue(Inputs[INPUT_SHOW_ANIM_INDEX], ref _showAnimation, canvas);
            // The flag is stored inverted: Show Animation true gives LandedOnPlanet false, and
            // false gives true.
            EndOfDayManager.Instance.Data.LandedOnPlanet = !_showAnimation;
            Outputs[OUTPUT_FLOW_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
