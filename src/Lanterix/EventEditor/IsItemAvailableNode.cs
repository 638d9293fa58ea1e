/*
 * Supplies a Bool node output telling whether an item counts as available. The node has one Item
 * input and one Bool output. When a connected node pulls the output, GetValue takes the item from
 * the input and evaluates its runtime data. The Node attribute lists the canvas types the node can
 * be added to.
 */
using NodeEditorFramework;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Supplies Nodes/Items/Is Item Available Node", new System.Type[]
    {
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent),
        typeof(EndGameCanvas),
        typeof(Goal),
        typeof(ConditionEvent),
    })]
    public class IsItemAvailableNode : ResourceNode
    {
        public const string ID = "EE_IsAvailableNode";

        // The item GetValue evaluates; it is passed by ref, so GetInputValue can replace it with
        // the value arriving on the Item input.
        [SerializeField]
        private IItem _item;

        private const int INPUT_ITEM_INDEX = 0;
        private const int OUTPUT_IS_AVAILABLE_INDEX = 0;

        private const string INPUT_ITEM_NAME = "Item";
        private const string OUTPUT_IS_AVAILABLE_NAME = "Is Available";

        public override string GetID
        {
            get { return ID; }
        }

        public override Node Create(Vector2 pos)
        {
            IsItemAvailableNode node = CreateInstance<IsItemAvailableNode>();
            node.rect = new Rect(pos.x, pos.y, 180, 120);
            node.name = "Is Item Available";

            node.CreateInput(INPUT_ITEM_NAME, INPUT_ITEM_NAME);
            node.CreateOutput(OUTPUT_IS_AVAILABLE_NAME, "Bool");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // Places the copy 20 units right and down of this node's rect and carries over the
            // item.
            IsItemAvailableNode node = (IsItemAvailableNode) Create(rect.position + new Vector2(20, 20));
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
            if (output != OUTPUT_IS_AVAILABLE_INDEX)
            {
                // The node has one output, so any index other than 0 throws, tagged with this
                // node's ID.
                throw new NotExistingOutputException(GetID, output);
            }

            GetInputValue(Inputs[INPUT_ITEM_INDEX], ref _item, canvas);
            // True when the item is available or out on an expedition; for example, an item that
            // is on expedition but not available still yields true.
            bool result = _item.BaseRuntimeData.IsAvailable || _item.BaseRuntimeData.IsOnExpedition;

            return CastValue<T>(result);
        }
    }
}
