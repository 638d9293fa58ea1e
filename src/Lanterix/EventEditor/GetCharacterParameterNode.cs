/*
 * Implements an event-editor function node that turns a parameter name into a Character value. The
 * node has one String input and one Character output. When a downstream node asks for its value,
 * GetValue reads the name input into the serialized _name field, looks up the character parameter
 * of that name on the parent event, and returns it cast to the requested type. Create builds the
 * two ports, and Duplicate copies the stored name onto the new node.
 */
using System;
using UnityEngine;

using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using RG.Lanterix.EventEditor;


namespace RG.Lanterix.EventEditor
{
    [Node (false, nodeMenuName : "Event Nodes/Get Character Parameter Node", contextTypes : new System.Type [] 
    {typeof (SurvivalEvent), typeof (ExpeditionEvent), typeof (SystemEvent), typeof (ReportEvent), typeof (SystemStatusEvent), typeof (ConditionEvent)})]
    public class GetCharacterParameterNode : FunctionNode
    {
        public const string ID = "EE_GetCharacterParameterNode";
        // Holds the parameter name used for the lookup. It is serialized, copied by Duplicate, and
        // passed by ref to GetInputValue on each GetValue call.
        [SerializeField] private string _name;

        private const string NAME_INPUT_NAME = "Parameter Name";
        private const int NAME_INPUT_ID = 0;

        private const string VALUE_OUTPUT_NAME = "Character Value";
        private const int VALUE_OUTPUT_ID = 0;

        private const string NAME_INPUT_EMPTY_ERROR_MESSAGE = "Parameter Name property is not connected or it's value is an empty string.";
        private const string NAME_INPUT_WRONG_ERROR_MESSAGE = "Specified parameter name doesn't exist in this ParsecEvent.";

        public override string GetID => ID;

        public GetCharacterParameterNode()
        {
        }

        public override Node Create (Vector2 pos)
        {
            GetCharacterParameterNode node = CreateInstance<GetCharacterParameterNode>();

            node.rect = new Rect(pos.x, pos.y, 200, 40);
            node.name = "Get Character Parameter";

            node.CreateInput(NAME_INPUT_NAME, "String");
            node.CreateOutput(VALUE_OUTPUT_NAME, "Character");
            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The copy is placed 20 units right and down of this node's own rect, and pos is not
            // used; for example, a node at (100, 50) yields a copy at (120, 70).
            GetCharacterParameterNode node = (GetCharacterParameterNode) Create(rect.position + new Vector2(20, 20));

            node._name = _name;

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
		
		public override T GetValue<T> (int output, NodeCanvas canvas)
        {
            // The name must be read before the lookup below, because the lookup uses whatever
            // _name holds after this call.
            GetInputValue(Inputs[NAME_INPUT_ID], ref _name, canvas);
            // The output argument is never inspected, so any output index returns the same
            // character.
            Character character = ParentEvent.GetCharacterParameterByName(_name);

            return CastValue<T> (character);
		}
    }
}
