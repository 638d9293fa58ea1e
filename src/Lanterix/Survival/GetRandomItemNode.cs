/*
 * Legacy random item picker that works only on the plain item collection. It has no inputs, and
 * one serialized flag chooses the pool: when set, available items not on an expedition; when
 * clear, items that are not available. Output 0 returns a random pick or null, and output 1
 * reports whether the pool is non-empty. Each call rebuilds the pool and draws again. The node
 * reports version 2 and rebuilds its two outputs on recreation.
 */
using NodeEditorFramework;
using RG.Lanterix.EventEditor;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    [Node(true, "Legacy Nodes/Items/Get Random Item Node",
        new Type[]
        {
            typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction),
            typeof(SystemStatusEvent), typeof(ExpeditionEvent)
        })]
    public class GetRandomItemNode : ResourceNode
    {
        public const string ID = "EE_GetRandomItemNode";

        // Non-settable flag.
        [SerializeField] private bool _itemsOnShip;

        private const string NODE_NAME = "Get Random Item";

        // Output indexes follow the CreateOutput order used in both Create and OnRecreate: Item is
        // 0, Was Item Found is 1.
        private const int OUTPUT_INDEX = 0;
        private const string ITEM_OUTPUT_NAME = "Item";

        private const int ITEM_FOUND_OUTPUT_INDEX = 1;
        private const string ITEM_FOUND_OUTPUT_NAME = "Was Item Found";

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            GetRandomItemNode node = CreateInstance<GetRandomItemNode>();
            node.rect = new Rect(pos.x, pos.y, 180, 120);
            node.name = NODE_NAME;

            node.CreateOutput(ITEM_OUTPUT_NAME, ITEM_OUTPUT_NAME);
            node.CreateOutput(ITEM_FOUND_OUTPUT_NAME, "Bool");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            GetRandomItemNode node = (GetRandomItemNode)Create(rect.position + new Vector2(20, 20));
            node._itemsOnShip = _itemsOnShip;

            return node;
        }

        // Reported as the node's current version; OnRecreate below supplies the output layout that
        // goes with it.
        protected override int GetCurrentNodeVersion()
        {
            return 2;
        }

        protected override void OnRecreate(Vector2 pos)
        {
            // Same names, types and order as Create, so indexes 0 and 1 keep their meaning after
            // recreation.
            RecreateOutput(ITEM_OUTPUT_NAME, ITEM_OUTPUT_NAME, null);
            RecreateOutput(ITEM_FOUND_OUTPUT_NAME, "Bool", null);
        }

        protected override void NodeEnable()
        { }

        protected override void NodeGUI()
        { }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // The index is validated before the item list is fetched, so a bad index fails without
            // scanning anything.
            if (output != OUTPUT_INDEX && output != ITEM_FOUND_OUTPUT_INDEX)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            List<Item> allItems = ItemManager.Instance.GetItemList().GetItems();
            
            List<Item> selectedItems = new List<Item>();
            if (_itemsOnShip)
            {
                for (int i = 0; i < allItems.Count; i++)
                {
                    // This branch reads RuntimeData.IsAvailable, while the newer nodes read
                    // BaseRuntimeData.IsAvailable.
                    if (allItems[i].RuntimeData.IsAvailable && !allItems[i].RuntimeData.IsOnExpedition)
                    {
                        selectedItems.Add(allItems[i]);
                    }
                }
            }
            else
            {
                for (int i = 0; i < allItems.Count; i++)
                {
                    // The not-available branch does not test IsOnExpedition, so any unavailable
                    // item joins the pool.
                    if (!allItems[i].RuntimeData.IsAvailable)
                    {
                        selectedItems.Add(allItems[i]);
                    }
                }
            }

            if (output == OUTPUT_INDEX)
            {
                // Range(int, int) excludes the upper bound, so the index falls in 0..Count-1. With
                // an empty list no item is found and the output is null.
                int randomItem = UnityEngine.Random.Range(0, selectedItems.Count);

                return CastValue<T>(selectedItems.Count > 0 ? selectedItems[randomItem] : null);
            }
            else
            {
                // True exactly when output 0 would have a non-empty pool to draw from, given the
                // same data.
                return CastValue<T>(selectedItems.Count > 0);
            }
        }
    }
}
