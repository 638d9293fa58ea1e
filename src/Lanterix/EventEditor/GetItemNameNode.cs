/*
 * Returns an item's name, or its upgraded name, as a String output. GetValue checks the output
 * index, then refreshes the item and the Upgraded flag from the two inputs. It picks
 * BaseStaticData.UpgradedName when the flag is true and BaseStaticData.Name otherwise. Duplicate
 * copies both stored values to the new node.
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
    /// Gets the name of an Item.
    /// </summary>
    [Node(false, "Supplies Nodes/Items/Get Item Name Node",
        new Type[]
        {
            typeof(SurvivalEvent), typeof(ReportEvent),
            typeof(SystemEvent), typeof(NodeFunction),
            typeof(SystemStatusEvent), typeof(ExpeditionEvent),
            typeof(EndGameCanvas), typeof(ConditionEvent)
        })]
    public class GetItemNameNode : ResourceNode
    {
        public const string ID = "EE_GetItemNameNode";

        [SerializeField] private IItem _item;
        [SerializeField] private bool _upgraded;

        // Indexer.
        private const int INPUT_ITEM_INDEX = 0;
        // Input indexes match the CreateInput order in Create: Item is 0, Upgraded is 1.
        private const int INPUT_UPGRADED_INDEX = 1;

        private const int OUTPUT_GET_NAME_INDEX = 0;

        // Names.
        private const string INPUT_ITEM_NAME = "Item";
        private const string INPUT_UPGRADED = "Upgraded";
        private const string OUTPUT_GET_NAME = "Get Name";

        // Warning message.
        private const string NOT_SET_UPGRADED = "Node does not have the upgraded flag set!";

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            GetItemNameNode node = CreateInstance<GetItemNameNode>();
            node.rect = new Rect(pos.x, pos.y, 180, 120);
            node.name = "Get Item Name";

            // Inputs.
            node.CreateInput(INPUT_ITEM_NAME, INPUT_ITEM_NAME);
            node.CreateInput(INPUT_UPGRADED, "Bool");

            // Outputs. 
            node.CreateOutput(OUTPUT_GET_NAME, "String");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            GetItemNameNode node = (GetItemNameNode)Create(rect.position + new Vector2(20, 20));
            node._item = _item;
            node._upgraded = _upgraded;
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
            if (output != OUTPUT_GET_NAME_INDEX)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            GetInputValue(Inputs[INPUT_ITEM_INDEX], ref _item, canvas);
            // Both fields are refreshed before the name is chosen; for example, Upgraded true
            // yields BaseStaticData.UpgradedName for the connected item.
            GetInputValue(Inputs[INPUT_UPGRADED_INDEX], ref _upgraded, canvas);

            if (_upgraded)
                return CastValue<T>(_item.BaseStaticData.UpgradedName);

            return CastValue<T>(_item.BaseStaticData.Name);
        }
    }
}
