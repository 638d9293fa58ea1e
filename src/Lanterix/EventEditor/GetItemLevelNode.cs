/*
 * Reads the level of an item handed in through its single Item input. GetValue accepts only output
 * 0, refreshes the stored item from the input and returns that item's runtime level as the Int
 * output. Duplicate carries the stored item over to the copy.
 */
using NodeEditorFramework;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.EventEditor;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using System;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    /// <summary>
    /// Gets the level value of an Item.
    /// </summary>
    [Node(false, "Supplies Nodes/Items/Get Item Level Node",
        new Type[]
        {
            typeof(SurvivalEvent), typeof(ReportEvent),
            typeof(SystemEvent), typeof(NodeFunction),
            typeof(SystemStatusEvent), typeof(ExpeditionEvent),
            typeof(EndGameCanvas), typeof(ConditionEvent),
            typeof(Goal)
        })]
    public class GetItemLevelNode : ResourceNode
    {
        public const string ID = "EE_GetItemLevelNode";

        [SerializeField] private IItem _item;

        // Indexer.
        private const int INPUT_ITEM_INDEX = 0;
        // Both indexes are 0 because inputs and outputs are numbered separately.
        private const int OUTPUT_GET_LEVEL_INDEX = 0;

        // Names.
        private const string INPUT_ITEM_NAME = "Item";
        private const string OUTPUT_GET_LEVEL_NAME = "Get Level";

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            GetItemLevelNode node = CreateInstance<GetItemLevelNode>();
            node.rect = new Rect(pos.x, pos.y, 180, 120);
            node.name = "Get Item Level";

            // Inputs.
            node.CreateInput(INPUT_ITEM_NAME, INPUT_ITEM_NAME);

            // Outputs. 
            node.CreateOutput(OUTPUT_GET_LEVEL_NAME, "Int");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            GetItemLevelNode node = (GetItemLevelNode)Create(rect.position + new Vector2(20, 20));
            node._item = _item;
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
            if (output != OUTPUT_GET_LEVEL_INDEX)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            // The input overwrites the stored field by ref before its level is read, so the level
            // always comes from the connected item when one is wired in.
            GetInputValue(Inputs[INPUT_ITEM_INDEX], ref _item, canvas);

            return CastValue<T>(_item.BaseRuntimeData.Level);
        }
    }
}
