/*
 * Implements a flow node that shifts one need of a character by a change amount and then passes
 * execution on. Execute reads the character and amount ports, then picks how to apply the change.
 * Nothing changes on a Goal canvas. A limited change is used when the parent expedition event has
 * evaluated the return and the character came back. A plain change is used otherwise.
 * OnNodeValidate reports a missing flow input, character or need through LogMessage.
 */
using System;
using UnityEngine;

using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using RG.Lanterix.GoalEditor;

namespace RG.Lanterix.EventEditor
{
    [Node (false, nodeMenuName : "Character Nodes/Modify Need Node", contextTypes : new System.Type [] 
    {typeof (SurvivalEvent), typeof (ReportEvent), typeof (SystemEvent), typeof (NodeFunction), typeof (SystemStatusEvent), typeof (ExpeditionEvent)})]
    public class ModifyNeedNode : CharacterNode
    {
        public const string ID = "EE_modifyNeedNode";
        const int FLOW_INPUT_INDEX = 0;
        const int OUTPUT_OUT_INDEX = 0;
        const int CHARACTERS_INPUT_INDEX = 1;
        const int CHANGE_INPUT_INDEX = 2;

        const string NODE_NAME = "Modify need";
        const string OUTPUT_NAME = "Out";
        const string FLOW_INPUT_NAME = "In";
        const string CHARACTERS_INPUT_NAME = "Character";
        const string CHANGE_INPUT_NAME = "Change amount";

        // Holds the need to change. It is set only through this serialized field, checked for null
        // in OnNodeValidate, and copied by Duplicate.
        [SerializeField] private CharacterNeed _need;
        [SerializeField] private float _changeAmount;
        [SerializeField] private Character _character;

        public override string GetID => ID;

        public ModifyNeedNode()
        {
        }

        public override Node Create (Vector2 pos)
        {
            ModifyNeedNode node = CreateInstance<ModifyNeedNode> ();

            node.rect = new Rect(pos.x, pos.y, 220, 40);
            node.name = NODE_NAME;

            node.CreateMutliInput(FLOW_INPUT_NAME, "Flow");
            node.CreateInput(CHARACTERS_INPUT_NAME, CHARACTERS_INPUT_NAME);
            node.CreateInput(CHANGE_INPUT_NAME, "Float");
            node.CreateOutput (OUTPUT_NAME, "Flow");
            return node;
		}

        public override Node Duplicate(Vector2 pos)
        {
            ModifyNeedNode node = (ModifyNeedNode) Create(rect.position + new Vector2(20, 20));

            node._need = _need;
            node._changeAmount = _changeAmount;
            node._character = _character;

            return node;
        }

        protected override void NodeEnable()
        {            
        }

        protected override void OnNodeValidate()
        {
            // A missing flow input is logged only as a warning. A missing character or need is an
            // error, because Execute dereferences both.
            if (! Inputs[FLOW_INPUT_INDEX].isConnected)
            {
                LogMessage("No flow input connected to Modify need", EMessageType.WARNING);
            }

            // The character may come either from the port or from the serialized field, so the
            // error is logged only when both are absent.
            if(! Inputs[CHARACTERS_INPUT_INDEX].isConnected && _character == null)
            {
                LogMessage("No Character set nor connected in Modify need", EMessageType.ERROR);
            }

            if(_need == null)
            {
                LogMessage("No Character Need connected in Modify need", EMessageType.ERROR);
            }
        }

        protected override void NodeGUI()
        {
        }

        public override void Execute(NodeCanvas canvas)
        {
            GetInputValue(Inputs[CHARACTERS_INPUT_INDEX], ref _character, canvas);
            GetInputValue(Inputs[CHANGE_INPUT_INDEX], ref _changeAmount, canvas);
            // On a Goal canvas the need is left untouched, but the output check and the next node
            // below still run.
            if (!(ParentCanvas is Goal))
            {
                // The as cast yields null for every other event type, and those events fall
                // through to the plain change.
                ExpeditionEvent expeditionEvent = ParentEvent as ExpeditionEvent;
                // All three conditions must hold for the limited path. For example, an expedition
                // event whose return was evaluated but whose character did not return takes the
                // plain ChangeNeedValue branch.
                if (expeditionEvent != null && expeditionEvent.ReturnEvaluated && expeditionEvent.CharacterReturned)
                {
                    _character.RuntimeData.ChangeNeedValueWithLimit(_need.Id, _changeAmount);
                }
                else
                {
                    _character.RuntimeData.ChangeNeedValue(_need.Id, _changeAmount);
                }
            }
            
            // Unlike ModifyAttributeNode, this node runs the output check after the need has been
            // changed.
            CheckAreAllFlowOutputsConnected();

            Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling (canvas);
        }
    }
}
