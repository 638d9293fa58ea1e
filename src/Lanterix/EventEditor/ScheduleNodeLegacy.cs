/*
 * Older schedule node with no Force Schedule port: its inputs are In, Min and Max, then one input
 * per character parameter and one per item parameter. Execute reads those values into the node's
 * fields, asks SchedulerManager to schedule the serialized event with them, and then runs the node
 * connected to Out. CreateDataLists rebuilds both parameter lists from the parameter definitions
 * that the event declares.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(true, "Legacy/Schedule Node", typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent))]
    public class ScheduleNodeLegacy : EventNode
    {
        public const string ID = "EE_LegacyScheduleNode";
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


        const int MINIMAL_DAY_VALUE = 0;
        /// <summary>
        /// Min is input 1 and Max is input 2, right after In. Per-parameter inputs therefore start
        /// at index 3.
        /// </summary>
        const int INPUT_MIN_INDEX = 1;
        const int INPUT_MAX_INDEX = 1 + 1;
        const int OFFSET = 1 + 1 + 1;

        public override Node Create(Vector2 pos)
        {
            ScheduleNodeLegacy node = CreateInstance<ScheduleNodeLegacy>();
            node.rect = new Rect(pos.x, pos.y, 300, 200);

            node.name = "Schedule node Legacy";
            node.CreateMutliInput("In", Conditions.ConnectionType.Flow);
            node.CreateInput("Min", Conditions.ConnectionType.Int);
            node.CreateInput("Max", Conditions.ConnectionType.Int);
            node.CreateOutput("Out", Conditions.ConnectionType.Flow);

            node._previousEvent = node._event;
            node._charactersParameters = new List<CharacterParameter>();
            node._itemsParameters = new List<ItemParameter>();

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // Returns a fresh node 20 units from this one's rect. _event, _min, _max and both
            // parameter lists are not carried over, and pos is not used.
            return Create(rect.position + new Vector2(20, 20));
        }

        protected override void NodeEnable()
        {

        }

        protected override void NodeGUI()
        {
        }

        /// <summary>
        /// Needs _event and both lists to be non-null. It clears the lists, then adds one entry per
        /// parameter the event declares, copying only Name. Character and Item stay unset until
        /// Execute fills them from the inputs.
        /// </summary>
        private void CreateDataLists()
        {
            _charactersParameters.Clear();
            _itemsParameters.Clear();

            // The entry order follows the event's own parameter order, and Execute relies on that
            // order to map inputs to parameters.
            for (int i = 0; i < _event.CharacterParameters.Count; i++)
            {
                CharacterParameter newParameter = new CharacterParameter()
                {
                    Name = _event.CharacterParameters[i].Name,
                };
                _charactersParameters.Add(newParameter);
            }

            for (int i = 0; i < _event.ItemParameters.Count; i++)
            {
                var newParameter = new ItemParameter()
                {
                    Name = _event.ItemParameters[i].Name,
                };
                _itemsParameters.Add(newParameter);
            }
        }

        private void UpdateInputs()
        {

        }

        private void ShowItemsAndCharsInputs()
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
                // Writes into the Character field of the stored parameter object, so the list
                // handed to Schedule holds those same objects.
                GetInputValue<Character>(Inputs[OFFSET + i], ref _charactersParameters[i].Character, canvas);
                charactersParameters.Add(_charactersParameters[i]);
            }

            // Items follow the characters. Example: with one character at Inputs[3], the first
            // item is read from Inputs[4].
            var offset = OFFSET + _charactersParameters.Count;
            List<ItemParameter> itemsParameters = new List<ItemParameter>();
            for (var i = 0; i < _itemsParameters.Count; i++)
            {
                GetInputValue<IItem>(Inputs[offset + i], ref _itemsParameters[i].Item, canvas);
                itemsParameters.Add(_itemsParameters[i]);
            }

            // Min and max are stored in the serialized fields by ref, so the values read here
            // remain on the node after the run.
            GetInputValue<int>(Inputs[INPUT_MIN_INDEX], ref _min, canvas);
            GetInputValue<int>(Inputs[INPUT_MAX_INDEX], ref _max, canvas);

            // No force flag is passed here, unlike the newer schedule nodes.
            SchedulerManager.Instance.Schedule(_event, _min, _max, itemsParameters, charactersParameters);
            Outputs[0].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
