/*
 * Value node that builds a list of disabled items, filtered by availability and by kind. Each time
 * its List output is read, it refreshes four flags from its Bool inputs and walks the item
 * manager's full item list. It keeps each item whose availability matches the Available flag,
 * whose enabled flag is false, and whose kind is switched on. A new list is built on every read.
 */
using System.Collections.Generic;
using NodeEditorFramework;
using RG.Lanterix.Common;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Supplies Nodes/Items/Get Disabled Items Node",
        new[]
        {
            typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction),
            typeof(SystemStatusEvent),
            typeof(ExpeditionEvent), typeof(ConditionEvent), typeof(Goal)
        })]
    public class GetDisabledItemsNode : ResourceNode
    {
        public const string ID = "GE_GetDisabledItemsNode";

        private const string NODE_NAME = "Get Disabled Items";

        private const string OUTPUT_NAME = "List";

        private const string AVAILABLE_INPUT_NAME = "Available";

        private const string INPUT_INCLUDE_ITEMS_NAME = "Items";
        private const string INPUT_INCLUDE_REMEDIUM_NAME = "Remediums";
        private const string INPUT_INCLUDE_CONSUMEABLE_NAME = "Consumables";

        private const int OUTPUT_LIST_INDEX = 0;

        private const int INPUT_AVAILABLE_INDEX = 0;
        private const int INPUT_INCLUDE_ITEMS_INDEX = 1;
        private const int INPUT_INCLUDE_REMEDIUM_INDEX = 2;
        private const int INPUT_INCLUDE_CONSUMEABLE_INDEX = 3;

        // These are the starting values for new nodes: available items only, with items and
        // remediums included and consumables excluded; Duplicate copies all four.
        [SerializeField] bool _includeConsumable;

        [SerializeField] bool _available = true;

        [SerializeField] bool _includeItems = true;

        [SerializeField] bool _includeRemedium = true;

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            GetDisabledItemsNode node = CreateInstance<GetDisabledItemsNode>();
            node.name = NODE_NAME;
            node.rect = new Rect(pos.x, pos.y, 150, 100);
            // Input order here sets the indices: Available is 0, Items 1, Remediums 2 and
            // Consumables 3.
            node.CreateInput(AVAILABLE_INPUT_NAME, "Bool");
            node.CreateInput(INPUT_INCLUDE_ITEMS_NAME, "Bool");
            node.CreateInput(INPUT_INCLUDE_REMEDIUM_NAME, "Bool");
            node.CreateInput(INPUT_INCLUDE_CONSUMEABLE_NAME, "Bool");
            node.CreateOutput(OUTPUT_NAME, ListConnection.ID);
            return node;
        }

        public override Node Duplicate(Vector2 pos) // Copy Paste
        {
            GetDisabledItemsNode node = (GetDisabledItemsNode) Create(rect.position + new Vector2(20, 20));
            node._available = _available;
            node._includeItems = _includeItems;
            node._includeRemedium = _includeRemedium;
            node._includeConsumable = _includeConsumable;

            return node;
        }

        protected override void NodeEnable()
        {
            // nothing to do
        }

        protected override void OnNodeValidate()
        {
            // nothing to do
        }

        protected override void NodeGUI()
        {
            //nothing to do
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            if (output != OUTPUT_LIST_INDEX)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            this.GetInputValue(Inputs[INPUT_AVAILABLE_INDEX], ref _available, canvas);
            this.GetInputValue(Inputs[INPUT_INCLUDE_ITEMS_INDEX], ref _includeItems, canvas);
            this.GetInputValue(Inputs[INPUT_INCLUDE_REMEDIUM_INDEX], ref _includeRemedium, canvas);
            this.GetInputValue(Inputs[INPUT_INCLUDE_CONSUMEABLE_INDEX], ref _includeConsumable, canvas);

            List<IItem> foundItems = new List<IItem>();

            List<IItem> items = Singleton<ItemManager>.Instance.GetItemList().Items;
            for (int i = 0; i < items.Count; i++)
            {
                IItem item = items[i];

                // With _available false, only unavailable items pass, so the flag selects one side
                // rather than widening the search.
                if (item.BaseRuntimeData.IsAvailable != _available)
                {
                    continue;
                }

                // Enabled items are always skipped, so only disabled items can be returned.
                if (item.BaseRuntimeData.IsEnabled)
                {
                    continue;
                }

                // The else-if chain adds an item at most once, testing Item, then Remedium, then
                // ConsumableRemedium. An item is added under the first kind that is both switched
                // on and matches its type. If the first kind it matches is switched off, the later
                // kinds are still tried.
                if (_includeItems && item is Item)
                {
                    foundItems.Add(item);
                }

                else if (_includeRemedium && item is Remedium)
                {
                    foundItems.Add(item);
                }

                else if (_includeConsumable && item is ConsumableRemedium)
                {
                    foundItems.Add(item);
                }
            }

            // An empty list, not null, is returned when nothing matches.
            return this.CastValue<T>(foundItems);
        }
    }
}
