/*
 * Flow node that writes an FMOD event path into a sound slot and then continues the flow. Create
 * fixes the order of one multi flow input, the sound slot input, the event string input and one
 * flow output, and the index constants mirror that order. Execute reads the slot and the event
 * string into serialized fields by ref, assigns the string to the slot's SoundEventName, then runs
 * the node connected to Out.
 */
using NodeEditorFramework;
using RG.Lanterix.Common;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    /// <summary>
    /// Sets event in given sound slot.
    /// </summary>
    [System.Serializable]
    [Node(false, "Utility Nodes/Set Sound Slot Event Node", new System.Type[]
    {
        typeof(SurvivalEvent),
        typeof(ReportEvent), 
        typeof(SystemEvent), 
        typeof(NodeFunction), 
        typeof(SystemStatusEvent), 
        typeof(ExpeditionEvent)
    })]
    public class SetSoundSlotEventNode : EventNode
    {
        public const string ID = "EE_setSoundSlotEventNode";

        // Flow input and flow output are each index 0. The slot and event inputs are 1 and 2
        // because they are created after the flow input.
        private const int FLOW_INPUT_INDEX = 0;
        private const int FLOW_OUTPUT_INDEX = 0;
        private const int SOUND_SLOT_INPUT_INDEX = 1;
        private const int VALUE_INPUT_INDEX = 2;

        private const string NODE_NAME = "Set sound slot";
        private const string OUTPUT_NAME = "Out";
        private const string FLOW_INPUT_NAME = "In";
        private const string SOUND_SLOT_INPUT_NAME = "Sound slot";
        private const string VALUE_INPUT_NAME = "Event to set";

        public override string GetID
        {
            get { return ID; }
        }

        // Serialized fallback path, picked through the FMOD event picker. It is passed by ref to
        // the Event to set input read.
        [FMODUnity.EventRef]
        [SerializeField]
        private string _eventToSet;
        [SerializeField]
        private SoundSlot _soundSlot;

        public override Node Create(Vector2 pos)
        {
            SetSoundSlotEventNode node =
               ScriptableObject.CreateInstance<SetSoundSlotEventNode>();

            node.rect = new Rect(pos.x, pos.y, 250, 40);
            node.name = NODE_NAME;

            node.CreateMutliInput(FLOW_INPUT_NAME, 
                 EventEditorData.ACTIONS_ID);
            node.CreateInput(SOUND_SLOT_INPUT_NAME, 
                 EventEditorData.SOUND_SLOT_ID);
            // The event input uses the raw type string "String" instead of an EventEditorData
            // constant.
            node.CreateInput(VALUE_INPUT_NAME, 
                 "String");
            node.CreateOutput(OUTPUT_NAME, 
                 EventEditorData.ACTIONS_ID);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            SetSoundSlotEventNode node = (SetSoundSlotEventNode)Create(rect.position + new Vector2(20, 20));
            node._eventToSet = _eventToSet;
            node._soundSlot = _soundSlot;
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
            // Both values are read before the assignment, so anything the reads leave in the
            // fields takes effect in this same execution.
            GetInputValue(Inputs[SOUND_SLOT_INPUT_INDEX],
                ref _soundSlot, canvas);
            GetInputValue(Inputs[VALUE_INPUT_INDEX],
                ref _eventToSet, canvas);

            // Overwrites any earlier event name on the slot. The string is assigned as is, with no
            // check for empty or null.
            _soundSlot.SoundEventName = _eventToSet;

            // Runs after the write, so the slot is already updated when the check runs and when
            // the next node executes.
            CheckAreAllFlowOutputsConnected();

            Outputs[FLOW_OUTPUT_INDEX].GetCustomNodeAcrossConnection<NodeEditor.LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
