/*
 * Removes a threat from an expedition destination when flow reaches the node. Execute reads the
 * destination and the threat from their inputs into _destination and _threat. It passes both to
 * ExpeditionManager.Instance.RemoveExpeditionThreat, then checks the flow outputs and runs the
 * node wired to Out. Both values are read fresh on every run before the manager is called.
 */
using System;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
    {
    [Node (false, "Expedition Nodes/Remove Expedition Threat Node",
        new Type[] {
            typeof (SurvivalEvent),
            typeof (ReportEvent),
            typeof (SystemEvent),
            typeof (NodeFunction),
            typeof(SystemStatusEvent),
            typeof(ExpeditionEvent)
        })]
    public class RemoveExpeditionThreatNode : ExpeditionNode
        {
        public const string ID = "EE_RemoveExpeditionThreatNode";
        public override string GetID { get { return ID; } }
        private const string INPUT_DESTINATION_NAME = "Destination";
        private const string INPUT_THREAT_NAME = "Threat";
        private const string INPUT_IN_NAME = "In";
        private const string OUTPUT_OUT_NAME = "Out";
        // Indices follow the order of the Create calls: flow In at 0, Destination at 1, Threat at
        // 2. Changing the order in Create means renumbering these.
        private const int INPUT_IN_INDEX = 0;
        private const int INPUT_DESTINATION_INDEX = 1;
        private const int INPUT_THREAT_INDEX = 2;
        private const int OUTPUT_OUT_INDEX = 0;

        // Both fields are passed by ref to GetInputValue on each Execute, and Duplicate copies
        // both to the new node.
        [SerializeField] private ExpeditionDestination _destination;
        [SerializeField] private ExpeditionThreat _threat;

        private const string NODE_NAME = "Remove Expedition Threat";

        public override Node Create(Vector2 pos)
            {
            RemoveExpeditionThreatNode node = CreateInstance<RemoveExpeditionThreatNode>();
            // The node is 170 wide and 50 high, with a flow input, two value inputs and a flow
            // output.
            node.rect = new Rect(pos.x, pos.y, 170, 50);
            node.name = NODE_NAME;
            node.CreateMutliInput(INPUT_IN_NAME, "Flow");
            node.CreateInput(INPUT_DESTINATION_NAME, "ExpeditionDestination");
            node.CreateInput(INPUT_THREAT_NAME, "ExpeditionThreat");
            node.CreateOutput(OUTPUT_OUT_NAME, "Flow");
            return node;
            }

        public override Node Duplicate(Vector2 pos)
            {
            // The copy is built by Create 20 units right and down of this node, with fresh ports
            // and both stored values; pos is ignored.
            var node = (RemoveExpeditionThreatNode) Create(rect.position + new Vector2(20, 20));
            node._destination = _destination;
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
            GetInputValue(Inputs[INPUT_DESTINATION_INDEX], ref _destination, canvas);
            GetInputValue(Inputs[INPUT_THREAT_INDEX], ref _threat, canvas);
            // The destination and the threat are read into the fields first, so the manager
            // receives the values connected at the time of this run.
            ExpeditionManager.Instance.RemoveExpeditionThreat(_destination, _threat);

            // The flow-output check and the hand-off to the next node come after the removal.
            CheckAreAllFlowOutputsConnected();
            Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
            }
        }
    }
