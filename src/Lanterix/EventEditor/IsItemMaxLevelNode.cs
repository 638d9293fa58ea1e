/*
 * Answers through a Bool output whether an item is at its maximum level. The node holds one Item
 * input and one output named "Result". GetValue takes the item from the input and returns
 * IsMaxLevel, converted to the caller's type.
 */
using NodeEditorFramework;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Supplies Nodes/Items/Is Item Max Level Node", new System.Type[]
    {
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent),
        typeof(EndGameCanvas),
        typeof(ConditionEvent),
    })]
    public class IsItemMaxLevelNode : ResourceNode
    {
        public const string ID = "EE_IsItemMaxLevelNode";

        [SerializeField]
        private IItem _item;

        private const string INPUT_ITEM_NAME = "Item";
        private const string OUTPUT_IS_UPGRAGED_NAME = "Result";

        private const int INPUT_ITEM_INDEX = 0;
        // Index of the only output; Create adds it first, so it is 0.
        private const int OUTPUT_IS_UPGRADED_INDEX = 0;

        public override string GetID
        {
            get { return ID; }
        }

        public override Node Create(Vector2 pos)
        {
            IsItemMaxLevelNode node = CreateInstance<IsItemMaxLevelNode>();
            node.rect = new Rect(pos.x, pos.y, 180, 130);
            node.name = "Is Max Level";

            node.CreateInput(INPUT_ITEM_NAME, INPUT_ITEM_NAME);
            node.CreateOutput(OUTPUT_IS_UPGRAGED_NAME, "Bool");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The copy appears 20 units down and right of this node's rect and reuses the same
            // item reference.
            IsItemMaxLevelNode node = (IsItemMaxLevelNode) Create(rect.position + new Vector2(20, 20));
            node._item = _item;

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
            // Rejects any output index other than 0 with NotExistingOutputException.
            if (output != OUTPUT_IS_UPGRADED_INDEX)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            // The item is taken from the input when the output is pulled, not when the node is
            // created.
            GetInputValue(Inputs[INPUT_ITEM_INDEX], ref _item, canvas);
            bool result = _item.IsMaxLevel();

            return CastValue<T>(result);
        }
    }
}
