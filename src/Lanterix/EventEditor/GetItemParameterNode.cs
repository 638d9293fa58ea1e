/*
 * Implements an event-editor function node that resolves a parameter name into an item of the
 * parent event. It exposes one String input and one Item output. GetValue reads the name port into
 * the serialized _name, asks the parent event for the item parameter with that name, and returns
 * it cast to the caller's type. Duplicate carries the stored name over to the new node.
 */
using System;
using UnityEngine;

using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using RG.Lanterix.EventEditor;


namespace RG.Lanterix.EventEditor
{
    [Node (false, nodeMenuName : "Event Nodes/Get Item Parameter Node", contextTypes : new System.Type [] 
    {typeof (SurvivalEvent), typeof (ExpeditionEvent), typeof (SystemEvent), typeof (SystemStatusEvent), typeof (ReportEvent), typeof (ConditionEvent)})]
    public class GetItemParameterNode : FunctionNode
    {
        public const string ID = "EE_GetItemParameterNode";
        // The serialized parameter name. It is passed by ref with the name port each time GetValue
        // runs, and Duplicate copies it.
        [SerializeField] private string _name;

        private const string NAME_INPUT_NAME = "Parameter Name";
        private const int NAME_INPUT_ID = 0;

        private const string VALUE_OUTPUT_NAME = "Item Value";
        private const int VALUE_OUTPUT_ID = 0;

        private const string NAME_INPUT_EMPTY_ERROR_MESSAGE = "Parameter Name property is not connected or it's value is an empty string.";
        private const string NAME_INPUT_WRONG_ERROR_MESSAGE = "Specified parameter name doesn't exist in this ParsecEvent.";

        public override string GetID => ID;

        public GetItemParameterNode()
        {
        }

        public override Node Create (Vector2 pos)
        {
            GetItemParameterNode node = CreateInstance<GetItemParameterNode>();

            node.rect = new Rect(pos.x, pos.y, 200, 40);
            node.name = "Get Item Parameter";

            node.CreateInput(NAME_INPUT_NAME, "String");
            node.CreateOutput(VALUE_OUTPUT_NAME, "Item");
            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The copy is offset by (20, 20) from this node's rect rather than placed at pos; for
            // example, (40, 10) becomes (60, 30).
            GetItemParameterNode node = (GetItemParameterNode) Create(rect.position + new Vector2(20, 20));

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
            // This read must happen first, because the lookup below takes its key from _name.
            GetInputValue(Inputs[NAME_INPUT_ID], ref _name, canvas);

            // The result is typed as IItem, and CastValue converts it to the T requested by the
            // connected node.
            IItem item = ParentEvent.GetItemParameterByName(_name);

            return CastValue<T> (item);
		}
    }
}
