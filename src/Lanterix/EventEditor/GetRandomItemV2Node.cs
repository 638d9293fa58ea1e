/*
 * Picks one random item from those matching availability and category filters, and reports whether
 * any matched. GetValue refreshes four boolean settings from the inputs. It then gathers
 * candidates from the item list's separate item, remedy and consumable collections, keeping
 * entries whose availability equals the Available setting and that are not on an expedition.
 * Output 0 returns a random candidate or null, and output 1 reports whether any candidate exists.
 * Each output call rebuilds the candidate list and draws again, so the two outputs are computed
 * independently.
 */
using NodeEditorFramework;
using RG.Lanterix.Common;
using RG.Lanterix.EventEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Supplies Nodes/Items/Get Random Item Node",
        new Type[]
        {
            typeof(SurvivalEvent), typeof(ReportEvent),
            typeof(SystemEvent), typeof(NodeFunction),
            typeof(SystemStatusEvent), typeof(ExpeditionEvent)
        })]
    public class GetRandomItemV2Node : ResourceNode
    {
        public const string ID = "EE_GetRandomItemV2Node";

        // Input names.
        private const string NODE_NAME = "Get Random Item";

        private const string AVAILABLE_ITEMS_INPUT_NAME = "Availables Items";
        private const string ITEM_INPUT_NAME = "Item";
        private const string REMEDIUM_INPUT_NAME = "Remedium";
        private const string CONSUMABLES_INPUT_NAME = "Consumable";

        // Output names and indexers.
        private const string ITEM_FOUND_OUTPUT_NAME = "Was Item Found";
        private const string CHOOSEN_ITEM_OUTPUT_NAME = "Chosen Item";
        // Output indexes follow the CreateOutput order in Create: Chosen Item is 0, Was Item Found
        // is 1.
        private const int CHOOSEN_ITEM_INDEX = 0;
        private const int OBJECT_FOUND_OUTPUT_INDEX = 1;

        // Input indexers.
        private const int AVAIABLE_ITEMS_INPUT_INDEX = 0;
        // Input indexes follow the CreateInput order: Availables Items 0, Item 1, Remedium 2,
        // Consumable 3.
        private const int ITEM_INPUT_INDEX = 1;
        private const int REMEDIUM_INPUT_INDEX = 2;
        private const int CONSUMABLE_INPUT_INDEX = 3;

        // This field starts false, unlike the category flags, so without an input the candidates
        // are items that are not available.
        [SerializeField] private bool _availableItems;

        [SerializeField] private bool _items = true;
        [SerializeField] private bool _remedium = true;
        [SerializeField] private bool _consumables = true;

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            GetRandomItemV2Node node = CreateInstance<GetRandomItemV2Node>();
            node.rect = new Rect(pos.x, pos.y, 180, 120);
            node.name = NODE_NAME;

            // Inputs.            
            node.CreateInput(AVAILABLE_ITEMS_INPUT_NAME, "Bool");
            node.CreateInput(ITEM_INPUT_NAME, "Bool");
            node.CreateInput(REMEDIUM_INPUT_NAME, "Bool");
            node.CreateInput(CONSUMABLES_INPUT_NAME, "Bool");

            // Outputs. 
            node.CreateOutput(CHOOSEN_ITEM_OUTPUT_NAME, ITEM_INPUT_NAME);
            node.CreateOutput(ITEM_FOUND_OUTPUT_NAME, "Bool");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            GetRandomItemV2Node node = (GetRandomItemV2Node)Create(rect.position + new Vector2(20, 20));
            node._availableItems = _availableItems;
            node._items = _items;
            node._remedium = _remedium;
            node._consumables = _consumables;

            return node;
        }

        protected override void NodeEnable()
        { }

        protected override void NodeGUI()
        { }

        protected override void OnNodeValidate()
        { }
        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // Inputs are read before the output index is checked, so even an invalid index
            // refreshes the stored settings before the exception is thrown.
            GetInputValue(Inputs[AVAIABLE_ITEMS_INPUT_INDEX], ref _availableItems, canvas);

            GetInputValue(Inputs[ITEM_INPUT_INDEX], ref _items, canvas);
            GetInputValue(Inputs[REMEDIUM_INPUT_INDEX], ref _remedium, canvas);
            GetInputValue(Inputs[CONSUMABLE_INPUT_INDEX], ref _consumables, canvas);

            List<IItem> selectedItems = new List<IItem>();

            ItemList itemList = Singleton<ItemManager>.Instance.GetItemList();
            // Each category is gathered only when its flag is on; with all three off the list
            // stays empty and output 1 yields false.
            if (_items)
            {
                var items = itemList.GetItems();
                for (int i = 0; i < items.Count; i++)
                {
                    // Both tests must pass; for example, with Available false, an unavailable item
                    // that is on an expedition is still left out.
                    if (items[i].BaseRuntimeData.IsAvailable == _availableItems
                        && !items[i].RuntimeData.IsOnExpedition)
                    {
                        selectedItems.Add(items[i]);
                    }
                }
            }

            if (_remedium)
            {
                var remedies = itemList.GetRemedies();
                for (int i = 0; i < remedies.Count; i++)
                {
                    if (remedies[i].BaseRuntimeData.IsAvailable == _availableItems
                        && !remedies[i].RuntimeData.IsOnExpedition)
                    {
                        selectedItems.Add(remedies[i]);
                    }
                }
            }

            if (_consumables)
            {
                var consumeRemedies = itemList.GetConsumableRemedies();
                for (int i = 0; i < consumeRemedies.Count; i++)
                {
                    if (consumeRemedies[i].BaseRuntimeData.IsAvailable == _availableItems
                        && !consumeRemedies[i].RuntimeData.IsOnExpedition)
                    {
                        selectedItems.Add(consumeRemedies[i]);
                    }
                }
            }

            // Example: three candidates give an index of 0, 1 or 2, each picking the matching list
            // entry.
            if (output == CHOOSEN_ITEM_INDEX)
            {
                // The upper bound is exclusive; an empty candidate list gives null.
                int randomItem = UnityEngine.Random.Range(0, selectedItems.Count);

                return CastValue<T>(selectedItems.Count > 0 ? selectedItems[randomItem] : null);
            }
            else if (output == OBJECT_FOUND_OUTPUT_INDEX)
            {
                // Built from the same filter pass as output 0, so true means output 0 would return
                // a non-null item as long as the item data does not change between the calls.
                return CastValue<T>(selectedItems.Count > 0 ? true : false);
            }
            else
            {
                throw new NotExistingOutputException(GetID, output);
            }
        }
    }
}
