/*
 * Gives a character a status inside an event or goal graph, then passes control to the next node.
 * Create lays out four inputs and one flow output in the order the index constants assume.
 * Duplicate copies the character, status and run flag. Execute reads all three value inputs and
 * may skip the status when an expedition return has already been settled. Otherwise it adds the
 * status if the character lacks it, and in either case it runs the node wired to the output.
 */
using System;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Character Nodes/Add Status Node", new Type[]
    {
        typeof(SurvivalEvent), typeof(Goal), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction),
        typeof(SystemStatusEvent), typeof(ExpeditionEvent)
    })]
    public class AddStatusNode : CharacterNode
    {
        public const string ID = "addStatusNode";

        public const string STATUS_INPUT_NAME = "Status to add";
        public const string FLOW_INPUT_NAME = "In";
        public const string CHARACTER_INPUT_NAME = "Character";
        public const string NODE_NAME = "Add Status";
        public const string FLOW_OUTPUT_NAME = "Out";

        // Values follow Create's order, not declaration order: In is 0, Character is 1, Status is
        // 2 and the run flag is 3.
        public const int FLOW_INPUT_INDEX = 0;
        public const int STATUS_INPUT_INDEX = 2;
        public const int CHARACTER_INPUT_INDEX = 1;
        public const int FLOW_OUTPUT_INDEX = 0;

        public const string RUN_INPUT_NAME = "Run on status enter event";
        public const int RUN_INPUT_INDEX = 3;

        // Read from the fourth input during Execute and copied by Duplicate.
        [SerializeField] private bool _runOnStatusEnterEvent;

        [SerializeField] private Character _character;
        [SerializeField] private CharacterStatus _status;

        #region PROPERTIES

        public override string GetID
        {
            get { return AddStatusNode.ID; }
        }

        #endregion PROPERTIES

        #region CONSTRUCTORS
        #endregion CONSTRUCTORS

        public override Node Create( Vector2 pos )
        {
            AddStatusNode node = CreateInstance<AddStatusNode>();
            // Rect takes x, y, width and height, giving a 200 by 105 node.
            node.rect = new Rect(pos.x, pos.y, 200, 105);

            node.name = NODE_NAME;

            node.CreateMutliInput(FLOW_INPUT_NAME, NodeSideUtilities.Connections.FLOW);
            node.CreateInput(CHARACTER_INPUT_NAME, NodeSideUtilities.Connections.CHARACTER);
            node.CreateInput(STATUS_INPUT_NAME, NodeSideUtilities.Connections.CHARACTER_STATUS_CONNECTION);
            node.CreateInput(RUN_INPUT_NAME, NodeSideUtilities.Connections.BOOL);
            node.CreateOutput(FLOW_OUTPUT_NAME, NodeSideUtilities.Connections.FLOW);

            return node;
        }

        public override Node Duplicate( Vector2 pos )
        {
            // The copy is placed 20 units right and down of this node's own position and gets all
            // three stored values.
            AddStatusNode node = (AddStatusNode) Create(rect.position + new Vector2(20, 20));
            node._character = _character;
            node._status = _status;
            node._runOnStatusEnterEvent = _runOnStatusEnterEvent;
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
            base.OnNodeValidate();
        }

        public override void Execute( NodeCanvas canvas )
        {
            // Each field is passed by reference, so the checks below use what the reads leave in
            // them.
            GetInputValue(Inputs[CHARACTER_INPUT_INDEX], ref _character, canvas);
            GetInputValue(Inputs[STATUS_INPUT_INDEX], ref _status, canvas);
            GetInputValue(Inputs[RUN_INPUT_INDEX], ref _runOnStatusEnterEvent, canvas);
            // The expedition check applies only outside Goal canvases. In a Goal the status is
            // added whenever the character does not already have it.
            if (!(ParentCanvas is Goal))
            {
                ExpeditionEvent expeditionEvent = ParentEvent as ExpeditionEvent;
                // Example: in an ExpeditionEvent whose return has been evaluated and whose
                // character returned, a status flagged PreventsReturnFromExpedition is not
                // applied. Flow goes straight on to the output and the method returns.
                if (expeditionEvent != null && expeditionEvent.ReturnEvaluated &&
                    expeditionEvent.CharacterReturned && _status.PreventsReturnFromExpedition)
                {
                    Outputs[FLOW_OUTPUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>()
                        .ExecuteWithErrorHandling(canvas);
                    return;
                }
            }
            CheckAreAllFlowOutputsConnected();

            // The Contains check keeps a second copy of the same status out of the character's
            // current statuses.
            if (!_character.RuntimeData.CurrentStatuses.Contains(_status))
            {
                _character.RuntimeData.AddStatus(_status);
            }

            // Runs after the status step, so the rest of the graph sees the updated statuses.
            Outputs[FLOW_OUTPUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>()
                .ExecuteWithErrorHandling(canvas);
        }
    }
    
}
