/*
 * Implements a flow node that adds a change amount to one attribute of a character and then passes
 * execution on. Create lays out a multi flow input, a Character input and a Float input, and their
 * positions must match the index constants. Execute reads the character and amount ports into the
 * serialized fields, applies the change by attribute id, and runs the node connected to its single
 * flow output. The attribute itself comes only from a serialized field, not from a port.
 */
using System;
using UnityEngine;

using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;

namespace RG.Lanterix.EventEditor
{
    [Node (false, nodeMenuName : "Character Nodes/Modify Attribute Node", contextTypes : new System.Type [] 
    {typeof (SurvivalEvent), typeof (ReportEvent), typeof (SystemEvent), typeof (NodeFunction), typeof (SystemStatusEvent), typeof (ExpeditionEvent)})]
    public class ModifyAttributeNode : CharacterNode
    {
        public const string Id = "modifyAttributeNode";
        const int FLOW_INPUT_INDEX = 0;
        const int OUTPUT_OUT_INDEX = 0;
        const int CHARACTER_INPUT_INDEX = 1;
        const int CHANGE_INPUT_INDEX = 2;

        const string NODE_NAME = "Modify attribute";
        const string OUTPUT_NAME = "Out";
        const string FLOW_INPUT_NAME = "In";
        const string CHARACTERS_INPUT_NAME = "Character";
        const string CHANGE_INPUT_NAME = "Change amount";

        // Holds the attribute to change. No port feeds it, so only this serialized value is used,
        // and Duplicate copies it.
        [SerializeField] private CharacterAttribute _attribute;
        [SerializeField] private float _changeAmount;
        [SerializeField] private Character _character;

        public override string GetID => Id;

        public ModifyAttributeNode()
        {
        }

        public override Node Create (Vector2 pos)
        {
            ModifyAttributeNode node = CreateInstance<ModifyAttributeNode> ();

            node.rect = new Rect(pos.x, pos.y, 220, 40);
            node.name = NODE_NAME;
    
            // The creation order fixes the input indices: In is 0, Character is 1 and Change
            // amount is 2, matching the constants above.
            node.CreateMutliInput(FLOW_INPUT_NAME, "Flow");
            node.CreateInput(CHARACTERS_INPUT_NAME, CHARACTERS_INPUT_NAME);
            node.CreateInput(CHANGE_INPUT_NAME, "Float");
            node.CreateOutput (OUTPUT_NAME, "Flow");

            return node;
		}

        public override Node Duplicate(Vector2 pos)
        {
            ModifyAttributeNode node = (ModifyAttributeNode) Create(rect.position + new Vector2(20, 20));

            node._attribute = _attribute;
            node._changeAmount = _changeAmount;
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
            // In this node the output check runs before any input is read or the attribute is
            // changed.
            CheckAreAllFlowOutputsConnected();

            GetInputValue(Inputs[CHARACTER_INPUT_INDEX], ref _character, canvas);
            GetInputValue(Inputs[CHANGE_INPUT_INDEX], ref _changeAmount, canvas);

            // The amount is passed as a delta, so -3 asks to lower the attribute by 3. Both
            // _character and _attribute must be non-null here, since neither is checked before
            // use.
            _character.RuntimeData.ChangeAttributeValue(_attribute.Id, _changeAmount);

            // Execution continues synchronously into the node on the other end of the Out
            // connection, so the rest of the chain runs inside this call.
            Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling (canvas);
        }
    }
}
