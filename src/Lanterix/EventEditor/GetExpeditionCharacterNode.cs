/*
 * A data node with one output that returns ExpeditionManager.Instance.GetExpeditionCharacter each
 * time it is pulled. It has no inputs and no fields, so Create only adds the output, and Duplicate
 * creates a new node offset by (20, 20). It is available on ConditionEvent canvases as well as the
 * flow-event canvases.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [NodeAttribute(false, "Expedition Nodes/Get Expedition Character Node",
        typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), 
        typeof(ExpeditionEvent), typeof(ConditionEvent))]
    public class GetExpeditionCharacterNode : ExpeditionNode
    {
        /// <summary>
        /// The ID string is what GetID returns and what NotExistingOutputException receives. It
        /// does not follow the class name.
        /// </summary>
        public const string ID = "EE_GetCharacterOnExpeditionNode";
        const string OUTPUT_CHARACTER_NAME = "Character";

        const int OUTPUT_CHARACTER_INDEX = 0;

        const string NODE_NAME = "Get Expedition Character";

        public GetExpeditionCharacterNode() { }

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            GetExpeditionCharacterNode node = CreateInstance<GetExpeditionCharacterNode>();

            node.rect = new Rect(pos.x, pos.y, 170, 50);
            node.name = NODE_NAME;

            // The port's type string is the same text as its name, "Character".
            node.CreateOutput(OUTPUT_CHARACTER_NAME, OUTPUT_CHARACTER_NAME);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            return Create(rect.position + new Vector2(20, 20));
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // Any index other than 0 throws, since only one output exists.
            if (output == OUTPUT_CHARACTER_INDEX)
                return CastValue<T>(ExpeditionManager.Instance.GetExpeditionCharacter());
            else
                throw new NotExistingOutputException(GetID, output);
        }
    }
}
