/*
 * A data node with one output that asks ExpeditionManager.Instance.GetCurrentDestination for a
 * destination each time the output is pulled. It has no inputs and no serialized state, so Create
 * only adds the output port and Duplicate only repositions. Unlike the flow nodes, it is also
 * registered for ConditionEvent canvases.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [NodeAttribute(false, "Expedition Nodes/Get Current Destination Node",
        typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent),
        typeof(ExpeditionEvent), typeof(ConditionEvent))]
    public class GetCurrentDestinationNode : ExpeditionNode
    {
        public const string ID = "EE_GetCurrentDestinationNode";
        const string OUTPUT_DESTINATION_NAME = "Destination";

        const int OUTPUT_DESTINATION_INDEX = 0;
        const string NODE_NAME = "Get Current Destination";

        public GetCurrentDestinationNode() { }

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            GetCurrentDestinationNode node = CreateInstance<GetCurrentDestinationNode>();

            node.rect = new Rect(pos.x, pos.y, 170, 50);
            node.name = NODE_NAME;

            node.CreateOutput(OUTPUT_DESTINATION_NAME, "ExpeditionDestination");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // There is no per-node state to copy, so a fresh node at a (20, 20) offset is a
            // complete duplicate.
            return Create(rect.position + new Vector2(20, 20));
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // The manager is asked on every pull; nothing is cached between requests.
            if (output == OUTPUT_DESTINATION_INDEX)
                return CastValue<T>(ExpeditionManager.Instance.GetCurrentDestination());
            else
                throw new NotExistingOutputException(GetID, output);
        }
    }
}
