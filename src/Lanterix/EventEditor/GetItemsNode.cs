/*
 * Builds a list of items from the item manager, filtered by availability and item type. GetValue
 * refreshes four boolean settings from the inputs, then scans the manager's full item list. It
 * skips items whose availability differs from the Available setting and adds an item when a
 * switched-on type flag matches its type. Unlike the enabled-items variant, it does not check
 * whether an item is enabled. The input order in Create fixes the index constants, and Duplicate
 * copies the settings.
 */
using NodeEditorFramework;
using RG.Lanterix.Common;
using RG.Lanterix.EventEditor;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Supplies Nodes/Items/Get Items Node",
        new Type[]
        {
            typeof(SurvivalEvent), typeof(ReportEvent),
            typeof(SystemEvent), typeof(NodeFunction),
            typeof(SystemStatusEvent), typeof(ExpeditionEvent),
            typeof(ConditionEvent), typeof(Goal)
        })]
    public class GetItemsNode : ResourceNode
    {
        public const string ID = "GE_GetItemsNode";

        private const string NODE_NAME = "Get Items";

        private const string OUTPUT_NAME = "List";
        private const string AVAILABLE_INPUT_NAME = "Available";
        private const string INPUT_INCLUDE_ITEMS_NAME = "Items";
        private const string INPUT_INCLUDE_REMEDIUM_NAME = "Redemiums";
        private const string INPUT_INCLUDE_CONSUMEABLE_NAME = "Consumables";

        private const int OUTPUT_LIST_INDEX = 0;
        // Input indexes mirror the CreateInput order in Create: Available 0, Items 1, Remediums 2,
        // Consumables 3. Keep the two in step.
        private const int INPUT_AVAILABLE_INDEX = 0;
        private const int INPUT_INCLUDE_ITEMS_INDEX = 1;
        private const int INPUT_INCLUDE_REMEDIUM_INDEX = 2;
        private const int INPUT_INCLUDE_CONSUMEABLE_INDEX = 3;

        [SerializeField] private bool _includeConsumable;
        // Defaults select available items, including plain items and remedies but not consumables.
        [SerializeField] private bool _available = true;
        [SerializeField] private bool _includeItems = true;
        [SerializeField] private bool _includeRemedium = true;

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            GetItemsNode node = CreateInstance<GetItemsNode>();
            node.name = NODE_NAME;
            node.rect = new Rect(pos.x, pos.y, 150, 100);
            node.CreateInput(AVAILABLE_INPUT_NAME, "Bool");
            node.CreateInput(INPUT_INCLUDE_ITEMS_NAME, "Bool");
            node.CreateInput(INPUT_INCLUDE_REMEDIUM_NAME, "Bool");
            node.CreateInput(INPUT_INCLUDE_CONSUMEABLE_NAME, "Bool");
            node.CreateOutput(OUTPUT_NAME, ListConnection.ID);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The new node sits 20 units right of and below this one and takes over all four
            // filter settings.
            GetItemsNode node = (GetItemsNode)Create(rect.position + new Vector2(20, 20));
            node._available = _available;
            node._includeItems = _includeItems;
            node._includeRemedium = _includeRemedium;
            node._includeConsumable = _includeConsumable;

            return node;
        }

        protected override void NodeEnable()
        {
        }

        protected override void OnNodeValidate()
        {
        }

        protected override void NodeGUI()
        {
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            if (output != OUTPUT_LIST_INDEX)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            // Passing by ref lets a connected input replace each stored flag; the loop below uses
            // the refreshed values, so this order matters.
            GetInputValue(Inputs[INPUT_AVAILABLE_INDEX], ref _available, canvas);
            GetInputValue(Inputs[INPUT_INCLUDE_ITEMS_INDEX], ref _includeItems, canvas);
            GetInputValue(Inputs[INPUT_INCLUDE_REMEDIUM_INDEX], ref _includeRemedium, canvas);
            GetInputValue(Inputs[INPUT_INCLUDE_CONSUMEABLE_INDEX], ref _includeConsumable, canvas);

            List<IItem> filteredItems = new List<IItem>();

            List<IItem> itemList = Singleton<ItemManager>.Instance.GetItemList().Items;
            int listLength = itemList.Count;
            for (int i = 0; i < listLength; i++)
            {
                IItem item = itemList[i];

                // This is an exact comparison, so Available false keeps only items that are not
                // available, and true keeps only available ones.
                if (item.BaseRuntimeData.IsAvailable != _available)
                {
                    continue;
                }

                // At most one branch runs, so each item enters the list once even if several flags
                // would accept it.
                if (_includeItems && item is Item)
                {
                    filteredItems.Add(item);
                }
                else if (_includeRemedium && item is Remedium)
                {
                    filteredItems.Add(item);
                }
                else if (_includeConsumable && item is ConsumableRemedium)
                {
                    filteredItems.Add(item);
                }
            }

            // A new list is produced on each evaluation, reflecting the item manager's current
            // data.
            return CastValue<T>(filteredItems);
        }
    }
}
