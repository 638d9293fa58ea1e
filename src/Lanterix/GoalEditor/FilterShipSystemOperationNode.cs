/*
 * Narrows a ship system upgrade stats list to the entries whose Action equals the serialized
 * _operation. The list arrives on input 0 and the filtered list leaves on output 0. The operation
 * has no socket, so the stored field alone sets the filter, and Duplicate carries it to copies.
 * The structure matches the crafting operation filter but uses ShipSystemUpgradeStatsEntry items.
 */
using System.Collections.Generic;
using NodeEditorFramework;
using RG.Lanterix.Common;
using RG.Lanterix.EventEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.GoalEditor
{
    [NodeAttribute(false, "Game Stats/Crafting/Filter Ship system Operation Node", typeof(Goal), typeof(ConditionEvent))]
    public class FilterShipSystemOperationNode : GoalNode
    {
        public const string ID = "GE_FilterShipSystemOperationNode";
        private const string NODE_NAME = "Filter Crafting Operation";

        private const string INPUT_CRAFTING_LIST = "Ship system stats entry";
        private const string OUTPUT_FILTER_LIST = "Filtered List";

        private const int INPUT_LIST = 0;
        private const int OUTPUT_LIST = 0;

        /// <summary>
        /// Uses the same EPlannedCraftingAction enum as the crafting filter; there is no socket for
        /// it.
        /// </summary>
        [SerializeField]
        private EPlannedCraftingAction _operation;

        /// <summary>
        /// Not serialized; it holds the output of the most recent evaluation only.
        /// </summary>
        private List<ShipSystemUpgradeStatsEntry> _result;

        public override string GetID
        {
            get
            {
                return ID;
            }
        }

        public override Node Create(Vector2 pos)
        {
            FilterShipSystemOperationNode node = ScriptableObject.CreateInstance<FilterShipSystemOperationNode>();
            node.rect = new Rect(pos.x, pos.y, 250, 75);

            node.name = NODE_NAME;
            node.CreateInput(INPUT_CRAFTING_LIST, ListConnection.ID);
            node.CreateOutput(OUTPUT_FILTER_LIST, ListConnection.ID);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            FilterShipSystemOperationNode node = (FilterShipSystemOperationNode)Create(this.rect.position + new Vector2(20, 20));
            // Only the operation is copied; the copy rebuilds _result when it is evaluated.
            node._operation = this._operation;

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
            if (output != OUTPUT_LIST)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            // The input is typically fed by the ship system entries node.
            List<ShipSystemUpgradeStatsEntry> input = GetInputValue<List<ShipSystemUpgradeStatsEntry>>(Inputs[INPUT_LIST], canvas);
            // FindAll returns a new list, so the upstream list is not changed. No matches give an
            // empty list.
            _result = input.FindAll(entry => entry.Action == _operation);

            return CastValue<T>(_result);
        }
    }
}
