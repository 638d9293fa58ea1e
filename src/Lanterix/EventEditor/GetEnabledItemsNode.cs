/*
 * Builds a filtered list of items from the item manager for event graphs. GetValue first refreshes
 * four boolean settings from the node's inputs. It then walks the manager's full item list and
 * keeps only enabled items whose availability equals the Available setting. Each remaining item is
 * added when a type flag that is switched on matches its type. Create defines the inputs in the
 * order the index constants expect, and Duplicate copies the four settings onto the new node.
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
    [Node(false, "Supplies Nodes/Items/Get Enabled Items Node",
        new Type[]
        {
            typeof(SurvivalEvent), typeof(ReportEvent),
            typeof(SystemEvent), typeof(NodeFunction),
            typeof(SystemStatusEvent), typeof(ExpeditionEvent),
            typeof(ConditionEvent), typeof(Goal)
        })]
    public class GetEnabledItemsNode : ResourceNode
    {
        public const string ID = "GE_GetEnabledItemsNode";

        private const string NODE_NAME = "Get Enabled Items";

        private const string OUTPUT_NAME = "List";
        private const string AVAILABLE_INPUT_NAME = "Available";
        private const string INPUT_INCLUDE_ITEMS_NAME = "Items";
        private const string INPUT_INCLUDE_REMEDIUM_NAME = "Remediums";
        private const string INPUT_INCLUDE_CONSUMEABLE_NAME = "Consumables";

        // Input indexes follow the order of the CreateInput calls in Create: Available is 0, Items
        // 1, Remediums 2, Consumables 3. Reordering those calls without changing these constants
        // would make GetValue read the wrong socket.
        private const int OUTPUT_LIST_INDEX = 0;
        private const int INPUT_AVAILABLE_INDEX = 0;
        private const int INPUT_INCLUDE_ITEMS_INDEX = 1;
        private const int INPUT_INCLUDE_REMEDIUM_INDEX = 2;
        private const int INPUT_INCLUDE_CONSUMEABLE_INDEX = 3;

        [SerializeField] private bool _includeConsumable;
        // Defaults select available items, with plain items and remedies included and consumables
        // excluded, until an input or Duplicate sets otherwise.
        [SerializeField] private bool _available = true;
        [SerializeField] private bool _includeItems = true;
        [SerializeField] private bool _includeRemedium = true; 

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            GetEnabledItemsNode node = CreateInstance<GetEnabledItemsNode>();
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
            // The copy is placed 20 units right of and below this node's own position, then
            // receives the four settings so it filters the same way.
            GetEnabledItemsNode node = (GetEnabledItemsNode)Create(rect.position + new Vector2(20, 20));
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

            // Each setting is passed by ref so a connected input can overwrite the stored field,
            // and the filter below reads those fields, so these calls must come first.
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

                // This is an exact match rather than a filter on true: with Available false, only
                // items that are not available pass.
                if (item.BaseRuntimeData.IsAvailable != _available)
                {
                    continue;
                }

                if (item.BaseRuntimeData.IsEnabled == false)
                    continue;

                // The else-if chain adds an item at most once; it is kept when any switched-on
                // flag matches a type it has, tested in the order Item, Remedium,
                // ConsumableRemedium.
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

            // The list is built fresh on every call, so the result reflects the manager's state at
            // the moment of evaluation.
            return CastValue<T>(filteredItems);
        }
    }
}
