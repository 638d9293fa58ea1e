/*
 * Narrows a crafting stats list to the entries whose Action equals the serialized _operation. The
 * list comes in on input 0 and the filtered list goes out on output 0. The operation has no
 * socket, so GetValue always compares against the stored field. Duplicate carries that field over,
 * so a copy filters the same way.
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
    [NodeAttribute(false, "Game Stats/Crafting/Filter Crafting Operation Node", typeof(Goal), typeof(ConditionEvent))]
    public class FilterCraftingOperationNode : GoalNode
    {
        public const string ID = "GE_FilterCraftingOperationNode";
        private const string NODE_NAME = "Filter Crafting Operation";

        private const string INPUT_CRAFTING_LIST = "Crafing stats entry";
        private const string OUTPUT_FILTER_LIST = "Filtered List";

        private const int INPUT_LIST = 0;
        private const int OUTPUT_LIST = 0;

        /// <summary>
        /// Create adds no input for it, so this stored value alone decides the filter.
        /// </summary>
        [SerializeField]
        private EPlannedCraftingAction _operation;

        /// <summary>
        /// Not serialized; it holds only the list built by the last evaluation.
        /// </summary>
        private List<CraftingStatsEntry> _result;

        public override string GetID
        {
            get
            {
                return ID;
            }
        }

        public override Node Create(Vector2 pos)
        {
            FilterCraftingOperationNode node = ScriptableObject.CreateInstance<FilterCraftingOperationNode>();
            // The node is 250 by 75; the input is created before the output, which matches
            // INPUT_LIST and OUTPUT_LIST both being 0.
            node.rect = new Rect(pos.x, pos.y, 250, 75);

            node.name = NODE_NAME;
            node.CreateInput(INPUT_CRAFTING_LIST, ListConnection.ID);
            node.CreateOutput(OUTPUT_FILTER_LIST, ListConnection.ID);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            FilterCraftingOperationNode node = (FilterCraftingOperationNode)Create(this.rect.position + new Vector2(20, 20));
            // _result is not copied; the copy builds its own list on its first evaluation.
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

            // Pulls the upstream list, for example from the crafting entries node.
            List<CraftingStatsEntry> input = GetInputValue<List<CraftingStatsEntry>>(Inputs[INPUT_LIST], canvas);
            // FindAll builds a new list, so the upstream list is left unchanged. An input with no
            // matching Action gives an empty result, not null.
            _result = input.FindAll(entry => entry.Action == _operation);

            return CastValue<T>(_result);
        }
    }
}
