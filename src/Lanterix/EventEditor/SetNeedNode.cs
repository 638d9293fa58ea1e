/*
 * Implements a flow node that assigns an absolute value to one need of a character and then passes
 * execution on. Execute reads the character and value ports into the serialized fields, writes the
 * value by the need's id, runs the output check, and executes the node on its single flow output.
 * Unlike ModifyNeedNode, it has no Goal or expedition branching and performs no validation.
 */
using System;
using UnityEngine;

using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;

namespace RG.Lanterix.EventEditor
{
    [Node (false, nodeMenuName : "Character Nodes/Set Need Node", contextTypes : new System.Type [] 
    {typeof (SurvivalEvent), typeof (ReportEvent), typeof (SystemEvent), typeof (NodeFunction), typeof (SystemStatusEvent), typeof (ExpeditionEvent)})]
    public class SetNeedNode : CharacterNode
    {
        public const string ID = "EE_setNeedNode";
        const int FLOW_INPUT_INDEX = 0;
        const int OUTPUT_OUT_INDEX = 0;
        const int CHARACTERS_INPUT_INDEX = 1;
        const int VALUE_INPUT_INDEX = 2;

        const string NODE_NAME = "Set need";
        const string OUTPUT_NAME = "Out";
        const string FLOW_INPUT_NAME = "In";
        const string CHARACTERS_INPUT_NAME = "Character";
        const string VALUE_INPUT_NAME = "Value to set";

        // Holds the need to set. It is chosen only through this serialized field and copied by
        // Duplicate.
        [SerializeField] private CharacterNeed _need;
        [SerializeField] private float _valueToSet;
        [SerializeField] private Character _character;

        public override string GetID => ID;

        public SetNeedNode()
        {
        }

        public override Node Create (Vector2 pos)
        {
            SetNeedNode node = CreateInstance<SetNeedNode> (); 
    
            node.rect = new Rect(pos.x, pos.y, 220, 40);
            node.name = NODE_NAME;

            // The creation order gives In index 0, Character 1 and Value to set 2, matching the
            // constants above.
            node.CreateMutliInput(FLOW_INPUT_NAME, "Flow");
            node.CreateInput(CHARACTERS_INPUT_NAME, CHARACTERS_INPUT_NAME);
            node.CreateInput(VALUE_INPUT_NAME, "Float");
            node.CreateOutput (OUTPUT_NAME, "Flow");
            return node;
		}

        public override Node Duplicate(Vector2 pos)
        {
            SetNeedNode node = (SetNeedNode) Create(rect.position + new Vector2(20, 20));

            node._need = _need;
            node._valueToSet = _valueToSet;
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

        public override void Execute(NodeCanvas canvas)
        {
            GetInputValue(Inputs[CHARACTERS_INPUT_INDEX], ref _character, canvas);
            GetInputValue(Inputs[VALUE_INPUT_INDEX], ref _valueToSet, canvas);

            // The value is passed as the new need value rather than as a delta; for example, 0.5
            // is handed over as is, whatever the need held before. It is not clamped here, and
            // both _character and _need must be set.
            _character.RuntimeData.SetNeedValue(_need.Id, _valueToSet);
            
            CheckAreAllFlowOutputsConnected();

            // Execution then carries on into the node on the other end of Out, within this same
            // call.
            Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling (canvas);
        }
    }
}
