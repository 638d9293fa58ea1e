/*
 * Editor node that maps a character to its sound slot. GetValue checks the requested output, reads
 * the character input into the serialized field, and returns the character's StaticData.VoiceOver
 * through CastValue. Duplicate copies the stored character, and ToString reports it.
 */
using UnityEngine;
using NodeEditorFramework;

namespace RG.Lanterix.EventEditor
{
    /// <summary>
    /// Unlike the supplies nodes, this type array leaves out EndGameCanvas and ConditionEvent.
    /// </summary>
    [System.Serializable]
    [Node(false, "Utility Nodes/Get Sound Slot For Character Node", new System.Type[]
    {
        typeof(SurvivalEvent),
        typeof(ReportEvent), 
        typeof(SystemEvent), 
        typeof(NodeFunction), 
        typeof(SystemStatusEvent), 
        typeof(ExpeditionEvent)
    })]
    public class GetSoundSlotForCharacterNode : EventNode
    {
        public const string ID = "EE_getSoundSlotForCharacterNode";
        
        // There is a single input and a single output, both at index 0 in creation order.
        private const int SOUND_SLOT_OUTPUT_INDEX = 0;
        private const int CHARACTER_INPUT_INDEX = 0;

        private const string NODE_NAME = "Get sound slot for char";
        private const string SOUND_SLOT_OUTPUT_NAME = "Sound slot";
        private const string CHARACTER_INPUT_NAME = "Character";

        public override string GetID
        {
            get { return ID; }
        }

        [SerializeField]
        private Survival.Character _character;

        public override Node Create(Vector2 pos)
        {
            GetSoundSlotForCharacterNode node =
                ScriptableObject.CreateInstance<GetSoundSlotForCharacterNode>();

            node.rect = new Rect(pos.x, pos.y, 250, 40);

            node.name = NODE_NAME;

            // The input's type string reuses the "Character" label constant instead of an
            // EventEditorData ID.
            node.CreateInput(CHARACTER_INPUT_NAME,
                 CHARACTER_INPUT_NAME);
            node.CreateOutput(SOUND_SLOT_OUTPUT_NAME, 
                EventEditorData.SOUND_SLOT_ID);
            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            GetSoundSlotForCharacterNode node = (GetSoundSlotForCharacterNode)Create(rect.position + new Vector2(20, 20));
            node._character = _character;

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
            // The output is checked before the input is read, so a bad index throws without
            // touching the stored character.
            if (output != SOUND_SLOT_OUTPUT_INDEX)
            {
                throw new NodeEditor.NotExistingOutputException(GetID,
                    output);
            }
            this.GetInputValue(Inputs[CHARACTER_INPUT_INDEX], ref _character, canvas);
            // If the stored field is still null after the read, evaluation stops with a
            // UnityException instead of reaching StaticData.
            if (_character == null)
            {
                throw new UnityException("No character provided for Get Sound Slot For Character Node!");
            }
            return CastValue<T>(_character.StaticData.VoiceOver);
        }

        public override string ToString()
        {
            // Uses the stored character, so it reflects whatever the last GetValue read or
            // Duplicate left in the field.
            return _character.ToString();
        }
    }
}
