/*
 * A flow node that reads a destination and an ExpeditionThreat from its inputs, passes them to
 * ExpeditionManager.Instance.AddExpeditionThreat, and then runs the node connected to its flow
 * output. The ports are created in Create in the same order that the index constants assume: flow
 * In first, then Destination, then Threat. The serialized fields are filled by GetInputValue
 * during Execute and copied by Duplicate. It can be added to the same canvas types as the other
 * expedition nodes.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [NodeAttribute(false, "Expedition Nodes/Add Expedition Threat Node",
        typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent),
        typeof(ExpeditionEvent))]
    public class AddExpeditionThreatNode : ExpeditionNode
    {
        public const string ID = "EE_AddExpeditionThreatNode";
        const string INPUT_DESTINATION_NAME = "Destination";
        const string INPUT_THREAT_NAME = "Threat";
        const string INPUT_IN_NAME = "In";
        const string OUTPUT_OUT_NAME = "Out";


        /// <summary>
        /// These must follow the creation order in Create; adding a port earlier in that method
        /// shifts every later index.
        /// </summary>
        const int INPUT_IN_INDEX = 0;
        const int INPUT_DESTINATION_INDEX = 1;
        const int INPUT_THREAT_INDEX = 2;
        const int OUTPUT_OUT_INDEX = 0;

        const string NODE_NAME = "Add Expedition Threat";

        [SerializeField] private ExpeditionDestination _destination;
        [SerializeField] private ExpeditionThreat _threat;

        public AddExpeditionThreatNode() { }

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            AddExpeditionThreatNode node = CreateInstance<AddExpeditionThreatNode>();

            // The node is narrower than the item node (170 against 250) but has the same height.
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
            // The clone's position comes from this node's rect plus (20, 20), not from pos.
            AddExpeditionThreatNode node = (AddExpeditionThreatNode)Create(rect.position + new Vector2(20, 20));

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
            // Destination is read before threat. Both are refreshed on every execution, not only
            // the first.
            GetInputValue(Inputs[INPUT_DESTINATION_INDEX], ref _destination, canvas);
            GetInputValue(Inputs[INPUT_THREAT_INDEX], ref _threat, canvas);

            // The manager gets whatever the two fields hold after the reads.
            ExpeditionManager.Instance.AddExpeditionThreat(_destination, _threat);

            CheckAreAllFlowOutputsConnected();

            // Flow continues only through output 0; it is the only output this node creates.
            Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
