/*
 * Implements a flow node that assigns an absolute value to one attribute of a character, the set
 * counterpart of ModifyAttributeNode. Execute reads the character and value ports into the
 * serialized fields, writes the value by attribute id, runs the output check, and then executes
 * the node on the single flow output. The attribute comes only from its serialized field, because
 * no port is created for it.
 */
using System;
using UnityEngine;

using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;

namespace RG.Lanterix.EventEditor
{
    [Node (false, nodeMenuName : "Character Nodes/Set Attribute Node", contextTypes : new System.Type [] 
    {typeof (SurvivalEvent), typeof (ReportEvent), typeof (SystemEvent), typeof (NodeFunction), typeof (SystemStatusEvent), typeof (ExpeditionEvent)})]
    public class SetAttributeNode : CharacterNode
    {
        public const string ID = "setAttributeNode";
        const int FLOW_INPUT_INDEX = 0;
        const int FLOW_OUTPUT_INDEX = 0;
        const int CHARACTER_INPUT_INDEX = 1;
        const int VALUE_INPUT_INDEX = 2;

        const string NODE_NAME = "Set attribute";
        const string OUTPUT_NAME = "Out";
        const string FLOW_INPUT_NAME = "In";
        const string CHARACTERS_INPUT_NAME = "Character";
        const string VALUE_INPUT_NAME = "Value to set";

        [SerializeField] private CharacterAttribute _attribute;
        // Holds the serialized default for the value. It is passed by ref with the Float port in
        // Execute and copied by Duplicate.
        [SerializeField] private float _valueToSet;
        [SerializeField] private Character _character;

        public override string GetID => ID;

        public SetAttributeNode()
		{
		}

        public override Node Create(Vector2 pos)
        {
            SetAttributeNode node = CreateInstance<SetAttributeNode>();

            node.rect = new Rect(pos.x, pos.y, 220, 40);
            node.name = NODE_NAME;

            // The flow input is created first so it sits at index 0, followed by Character at 1
            // and Value to set at 2.
            node.CreateMutliInput(FLOW_INPUT_NAME, "Flow");

            node.CreateInput(CHARACTERS_INPUT_NAME, CHARACTERS_INPUT_NAME);
        
            node.CreateInput(VALUE_INPUT_NAME, "Float");
            node.CreateOutput (OUTPUT_NAME, "Flow");
            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            SetAttributeNode node = (SetAttributeNode) Create(rect.position + new Vector2(20, 20));

            node._attribute = _attribute;
            node._valueToSet = _valueToSet;
            node._character = _character;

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
            GetInputValue(Inputs[CHARACTER_INPUT_INDEX], ref _character, canvas);
            GetInputValue(Inputs[VALUE_INPUT_INDEX], ref _valueToSet, canvas);

            // The value is handed over as the new value rather than as a delta like in
            // ModifyAttributeNode; for example, 5 is passed as 5 whatever the attribute held
            // before. Both _character and _attribute must be set, since neither is checked before
            // use.
            _character.RuntimeData.SetAttributeValue(_attribute.Id, _valueToSet);

            CheckAreAllFlowOutputsConnected();

            Outputs[FLOW_OUTPUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling (canvas);
        }
    }
}
