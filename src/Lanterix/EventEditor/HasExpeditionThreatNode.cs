/*
 * A data node that answers whether a destination has a given threat. It pulls both values from its
 * inputs and asks ExpeditionManager.Instance.HasExpeditionThreat, then outputs the result as Bool.
 * There is no flow input, so Destination is input 0 and Threat is input 1. The inputs are read
 * only when output 0 is requested, and the values that were read stay in the serialized fields,
 * which Duplicate copies.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [NodeAttribute(false, "Expedition Nodes/Has Expedition Threat Node",
        typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), 
        typeof(ExpeditionEvent), typeof(ConditionEvent))]
    public class HasExpeditionThreatNode : ExpeditionNode
    {
        public const string ID = "EE_HasExpeditionThreatNode";
        const string INPUT_DESTINATION_NAME = "Destination";
        const string INPUT_THREAT_NAME = "Threat";
        const string OUTPUT_HAS_THREAT_NAME = "Has Threat";

        /// <summary>
        /// With no flow In port the inputs start at 0, unlike the add-threat node, where
        /// Destination is 1.
        /// </summary>
        const int INPUT_DESTINATION_INDEX = 0;
        const int INPUT_THREAT_INDEX = 1;
        const int OUTPUT_HAS_THREAT_INDEX = 0;

        const string NODE_NAME = "Has Expedition Threat";

        [SerializeField] private ExpeditionDestination _destination;
        [SerializeField] private ExpeditionThreat _threat;

        public HasExpeditionThreatNode() { }

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            HasExpeditionThreatNode node = CreateInstance<HasExpeditionThreatNode>();

            node.rect = new Rect(pos.x, pos.y, 170, 50);
            node.name = NODE_NAME;

            // The creation order here fixes Destination at 0 and Threat at 1 for GetValue.
            node.CreateInput(INPUT_DESTINATION_NAME, "ExpeditionDestination");
            node.CreateInput(INPUT_THREAT_NAME, "ExpeditionThreat");
            node.CreateOutput(OUTPUT_HAS_THREAT_NAME, "Bool");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            HasExpeditionThreatNode node = (HasExpeditionThreatNode)Create(rect.position + new Vector2(20, 20));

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

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            if (output == OUTPUT_HAS_THREAT_INDEX)
            {
                // The inputs are read inside the valid-index branch, so a bad index throws without
                // reading any input.
                GetInputValue(Inputs[INPUT_DESTINATION_INDEX], ref _destination, canvas);
                GetInputValue(Inputs[INPUT_THREAT_INDEX], ref _threat, canvas);

                // The manager's answer is cast to T, and a new query is made on every pull.
                return CastValue<T>(ExpeditionManager.Instance.HasExpeditionThreat(_destination, _threat));
            }
            else
                throw new NotExistingOutputException(GetID, output);
        }
    }
}
