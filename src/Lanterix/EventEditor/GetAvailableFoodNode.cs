/*
 * Value node with no inputs that reports how much food is left to use: the food item's stock minus
 * what is already planned for consumption. The item is looked up by a fixed id from the item
 * manager each time the output is read, so the value follows the current game state.
 */
using NodeEditorFramework;
using RG.Lanterix.Common;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(true, "Legacy/Food/Get Available Food Node", new[]
    {
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent),
        typeof(EndGameEditor.EndGameCanvas),
        typeof(ConditionEvent)
    })]
    public class GetAvailableFoodNode : ResourceNode
    {
        // The id is built from the class name, so renaming the class changes the id this node
        // reports.
        public const string ID = "EE_" + nameof(GetAvailableFoodNode);

        private const string FOOD_ID = "item_food";
        private const string OUTPUT_NAME = "Value";

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            GetAvailableFoodNode node = CreateInstance<GetAvailableFoodNode>();
            node.rect = new Rect(pos.x, pos.y, 150, 60);
            node.name = "Get Available Food";

            node.CreateOutput(OUTPUT_NAME, "Float");

            return node;
        }

        public override Node Duplicate(Vector2 pos) // Copy Paste
        {
            // There are no stored fields to copy, so the copy is a fresh node offset by 20 units.
            return Create(rect.position + new Vector2(20, 20));
        }

        protected override void OnNodeValidate()
        {
            // nothing to do
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            const int OUTPUT_VALUE_INDEX = 0;

            if (output != OUTPUT_VALUE_INDEX)
            {
                // Only output 0 exists; any other index throws.
                throw new NotExistingOutputException(GetID, output);
            }

            // The cast assumes the item under this id is a ConsumableRemedium; an item of another
            // type throws InvalidCastException.
            ConsumableRemedium food = (ConsumableRemedium) Singleton<ItemManager>.Instance.GetItem(FOOD_ID);
            // An amount of 10 with 4 planned gives 6; a plan larger than the stock gives a
            // negative value, which is passed on as it is.
            return this.CastValue<T>(food.RuntimeData.Amount - food.RuntimeData.PlannedConsumption);
        }
    }
}
