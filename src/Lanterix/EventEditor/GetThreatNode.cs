/*
 * A data node that outputs the ExpeditionThreat held in its serialized _threat field. It has no
 * inputs, so the value comes from the field alone. Duplicate copies the field, so the clone
 * returns the same threat. GetValue accepts only output 0.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [NodeAttribute(false, "Expedition Nodes/Get Threat Node",
        typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent),
        typeof(ExpeditionEvent), typeof(ConditionEvent))]
    public class GetThreatNode : ExpeditionNode
    {
        public const string ID = "EE_GetThreatNode";
        public const string NODE_NAME = "Get Threat";
        public const string OUTPUT_THREAT_NAME = "Threat";

        public const int OUTPUT_THREAT_INDEX = 0;

        /// <summary>
        /// This field is the only source of the output. Within this class it is written only when
        /// Duplicate copies it to a clone.
        /// </summary>
        [SerializeField] private ExpeditionThreat _threat;

        public GetThreatNode() { }

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            GetThreatNode node = CreateInstance<GetThreatNode>();

            // The 150 by 90 size makes it the narrowest of these expedition nodes.
            node.rect = new Rect(pos.x, pos.y, 150, 90);
            node.name = NODE_NAME;

            node.CreateOutput(OUTPUT_THREAT_NAME, "ExpeditionThreat");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The clone is positioned from this node's rect plus (20, 20); pos is ignored.
            GetThreatNode node = (GetThreatNode)Create(rect.position + new Vector2(20, 20));

            node._threat = _threat;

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
            // The index is checked before the field is used, so an unset threat never reaches
            // CastValue for a bad index.
            if (output != OUTPUT_THREAT_INDEX)
                throw new NotExistingOutputException(GetID, output);

            return CastValue<T>(_threat);
        }
    }
}
