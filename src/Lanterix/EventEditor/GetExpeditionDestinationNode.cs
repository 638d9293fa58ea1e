/*
 * A data node that returns a destination stored in its own serialized field instead of one read
 * from an input or the manager. GetValue casts that field for output 0 and throws for any other
 * index. Nothing in this class assigns _destination except Duplicate, which copies it to the
 * clone. The namespace has no using for Survival, so the field type is written with the Survival
 * prefix.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [NodeAttribute(false, "Expedition Nodes/Get Destination Node",
        typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent),
        typeof(ExpeditionEvent), typeof(ConditionEvent))]
    public class GetExpeditionDestinationNode : ExpeditionNode
    {
        public const string ID = "EE_GetExpeditionDestinationNode";
        public const string NODE_NAME = "Get Destination";
        public const string OUTPUT_DESTINATION_NAME = "Destination";

        public const int OUTPUT_DESTINATION_INDEX = 0;

        /// <summary>
        /// This is the value GetValue returns; if it is unset, the null passes straight to
        /// CastValue.
        /// </summary>
        [SerializeField] private Survival.ExpeditionDestination _destination;

        public GetExpeditionDestinationNode() { }

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            GetExpeditionDestinationNode node = CreateInstance<GetExpeditionDestinationNode>();

            // The node is sized 180 by 90 even though it has a single output.
            node.rect = new Rect(pos.x, pos.y, 180, 90);
            node.name = NODE_NAME;

            node.CreateOutput(OUTPUT_DESTINATION_NAME, "ExpeditionDestination");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // Create gives the clone its port, and the stored destination is then copied across so
            // the copy returns the same value.
            GetExpeditionDestinationNode node = (GetExpeditionDestinationNode)Create(rect.position + new Vector2(20, 20));

            node._destination = _destination;

            return node;
        }

        protected override void NodeEnable()
        {
        }

        protected override void NodeGUI()
        {
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // The index is checked before anything else, so a wrong index throws even when a
            // destination is set.
            if (output != OUTPUT_DESTINATION_INDEX)
                throw new NotExistingOutputException(GetID, output);

            return CastValue<T>(_destination);
        }
    }
}
