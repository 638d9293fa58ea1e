/*
 * Implements a flow node that removes one status from a character and then passes execution on.
 * Execute reads the character, the status and the run-on-exit flag from their ports. Only when the
 * status is among the character's current statuses does it remove the status, and it also takes
 * the status out of the previous statuses unless the flag is set. If the character does not have
 * the status, nothing changes and the flow still continues.
 */
using System;
using UnityEngine;

using NodeEditorFramework;

using RG.Lanterix.Survival;
using RG.Lanterix.NodeEditor;

namespace RG.Lanterix.EventEditor
{
    [Node (false, nodeMenuName : "Character Nodes/Remove Status Node", contextTypes : new System.Type [] 
    {typeof (SurvivalEvent), typeof (ReportEvent), typeof (SystemEvent), typeof (NodeFunction), typeof (SystemStatusEvent), typeof (ExpeditionEvent)})]
    public class RemoveStatusNode : CharacterNode
    {
        public const string ID = "EE_removeStatusNode";
        public const string STATUS_INPUT_NAME = "Status";
        public const string FLOW_INPUT_NAME = "In";
        public const string CHARACTER_INPUT_NAME = "Character";
        public const string NODE_NAME = "Remove Status";
        public const string FLOW_OUTPUT_NAME = "Out";
        public const string RUN_INPUT_NAME = "Run on status exit event";

        // These indices follow the order of the CreateInput calls in Create (In, Character,
        // Status, Run on status exit event), not the order in which they are declared here.
        public const int RUN_INPUT_INDEX = 3;
        public const int FLOW_INPUT_INDEX = 0;
        public const int STATUS_INPUT_INDEX = 2;
        public const int CHARACTER_INPUT_INDEX = 1;
        public const int FLOW_OUTPUT_INDEX = 0;
        
        // Holds the serialized default for the flag. It is copied by Duplicate and passed by ref
        // with the Bool port in Execute.
        [SerializeField] private bool _runOnStatusExitEvent;
        [SerializeField] private Character _character;
        [SerializeField] private CharacterStatus _status;

        public override string GetID => ID;

        public RemoveStatusNode()
        {
        }

        public override Node Create (Vector2 pos)
        {
            RemoveStatusNode node = CreateInstance<RemoveStatusNode> ();

            node.rect = new Rect(pos.x, pos.y, 220, 105);
            node.name = NODE_NAME;

            node.CreateMutliInput(FLOW_INPUT_NAME, "Flow");
            node.CreateInput(CHARACTER_INPUT_NAME, CHARACTER_INPUT_NAME);
            // The status port uses its own connection type rather than a plain name string, so
            // only matching status outputs can connect to it.
            node.CreateInput(STATUS_INPUT_NAME, "CharacterStatusConnection");
            node.CreateInput(RUN_INPUT_NAME, "Bool");
            node.CreateOutput(FLOW_OUTPUT_NAME, "Flow");
            return node;
		}

        public override Node Duplicate(Vector2 pos)
        {
            RemoveStatusNode node = (RemoveStatusNode) Create(rect.position + new Vector2(20, 20));

            node._status = _status;
            node._character = _character;
            node._runOnStatusExitEvent = _runOnStatusExitEvent;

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
            GetInputValue(Inputs[STATUS_INPUT_INDEX], ref _status, canvas);
            // Without the run-on-exit flag the status also leaves the previous statuses, so the
            // end-of-day status check does not find it lost and does not run its exit event.
            GetInputValue(Inputs[RUN_INPUT_INDEX], ref _runOnStatusExitEvent, canvas);

            // The Contains check guards both removals, so a character without the status keeps its
            // current and previous statuses exactly as they were.
            if (_character.RuntimeData.CurrentStatuses.Contains(_status))
            {
                _character.RuntimeData.RemoveStatus(_status);
                if (!_runOnStatusExitEvent)
                {
                    _character.RuntimeData.PreviousStatuses.Remove(_status);
                }
            }

            // The output check runs after the removal, and the next node runs even when nothing
            // was removed.
            CheckAreAllFlowOutputsConnected();
            
            Outputs[FLOW_OUTPUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling (canvas);
        }
    }
}
