/*
 * Unblocks an expedition threat when flow reaches the node. Execute reads the threat from its
 * Threat input into _threat and passes it to ExpeditionManager.Instance.UnblockThreat. It then
 * checks the flow outputs and runs the node connected to Out. The unblocking happens before
 * control moves on, so a later IsThreatBlockedNode read sees the manager's updated state.
 */
using System;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
    {
    [Node (false, "Expedition Nodes/Unblock Threat Node",
        new Type[] {
            typeof (SurvivalEvent),
            typeof (ReportEvent),
            typeof (SystemEvent),
            typeof (NodeFunction),
            typeof(SystemStatusEvent),
            typeof(ExpeditionEvent)
        })]
    public class UnblockThreatNode : ExpeditionNode
        {
        public const string ID = "EE_UnblockThreatNode";
        public override string GetID { get { return ID; } }
        private const string INPUT_THREAT_NAME = "Threat";
        private const string INPUT_IN_NAME = "In";
        private const string OUTPUT_OUT_NAME = "Out";
        // Create adds the flow input first and the threat input second, which gives In index 0 and
        // Threat index 1.
        private const int INPUT_THREAT_INDEX = 1;
        private const int INPUT_IN_INDEX = 0;
        private const int OUTPUT_OUT_INDEX = 0;

        // Passed by ref to GetInputValue on each Execute; Duplicate copies it to the new node.
        [SerializeField] private ExpeditionThreat _threat;

        private const string NODE_NAME = "Unblock Threat";

        public override Node Create(Vector2 pos)
            {
            UnblockThreatNode node = CreateInstance<UnblockThreatNode>();
            // The node is 170 wide and 50 high, with a flow input, a threat input and a flow
            // output.
            node.rect = new Rect(pos.x, pos.y, 170, 50);
            node.name = NODE_NAME;
            node.CreateMutliInput(INPUT_IN_NAME, "Flow");
            node.CreateInput(INPUT_THREAT_NAME, "ExpeditionThreat");
            node.CreateOutput(OUTPUT_OUT_NAME, "Flow");
            return node;
            }

        public override Node Duplicate(Vector2 pos)
            {
            // The copy is built by Create 20 units right and down of this node, with fresh ports
            // and the same _threat; pos is ignored.
            var node = (UnblockThreatNode) Create(rect.position + new Vector2(20, 20));
            node._threat = _threat;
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
            // The threat is read fresh on each run before the manager is called.
            GetInputValue(Inputs[INPUT_THREAT_INDEX], ref _threat, canvas);
            ExpeditionManager.Instance.UnblockThreat(_threat);

            // The flow-output check and the hand-off to the next node come after the threat is
            // unblocked.
            CheckAreAllFlowOutputsConnected();
            Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
            }
        }
    }
