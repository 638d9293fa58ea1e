/*
 * A data node with one output that returns ExpeditionManager.Instance.GetExpeditionItems as an
 * ItemList each time it is pulled. It has no inputs or stored fields, so Duplicate is just Create
 * at an offset. It is registered for ConditionEvent canvases too.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [NodeAttribute(false, "Expedition Nodes/Get Expedition Items Node",
        typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), 
        typeof(ExpeditionEvent), typeof(ConditionEvent))]
    public class GetExpeditionItemsNode : ExpeditionNode
    {
        public const string ID = "EE_GetExpeditionItemsNode";
        const string OUTPUT_ITEMS_NAME = "Items";

        const int OUTPUT_ITEMS_INDEX = 0;

        const string NODE_NAME = "Get Expedition Items";

        public GetExpeditionItemsNode() { }

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            GetExpeditionItemsNode node = CreateInstance<GetExpeditionItemsNode>();

            node.rect = new Rect(pos.x, pos.y, 170, 50);
            node.name = NODE_NAME;

            // The output is typed ItemList, which is the same port type as the item list output of
            // the break-destination node.
            node.CreateOutput(OUTPUT_ITEMS_NAME, "ItemList");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // There is no state to copy; the clone is placed 20 units right and down of this node.
            return Create(rect.position + new Vector2(20, 20));
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // This calls the manager on every pull and returns no cached list.
            if (output == OUTPUT_ITEMS_INDEX)
                return CastValue<T>(ExpeditionManager.Instance.GetExpeditionItems());
            else
                throw new NotExistingOutputException(GetID, output);
        }
    }
}
