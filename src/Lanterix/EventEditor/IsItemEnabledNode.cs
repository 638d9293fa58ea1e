/*
 * Exposes an item's IsEnabled runtime flag as a Bool node output. Create builds a node with one
 * Item input and one Bool output. When another node asks for that output, GetValue takes the item
 * from the input and returns the flag converted to the requested type. The node has no flow knobs,
 * so its only work happens when the output is pulled.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Supplies Nodes/Items/Is Item Enabled Node", new System.Type[]
    {
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent),
        typeof(ConditionEvent),
    })]
    public class IsItemEnabledNode : ResourceNode
    {
        private const string OUTPUT_NOT_CONNECTED_MESSAGE = "Output is not connected";
        private const string ITEM_NOT_CONNECTED_MESSAGE = "No item set in Is Item Enabled node";
        
        public const string ID = "GE_IsItemEnabledNode";

        private const string NODE_NAME = "Is Item Enabled";
        private const string OUTPUT_NAME = "Is Enabled";
        private const string ITEM_INPUT_NAME = "Item";

        private const int OUTPUT_INDEX = 0;
        // Both indices are 0 because the node has exactly one input and one output.
        private const int ITEM_INPUT_INDEX = 0;

        // Passed by ref to GetInputValue, which can overwrite this serialized item with the value
        // arriving on the input.
        [SerializeField]
        private IItem _item;

        public override string GetID
        {
            get { return ID; }
        }

        public override Node Create(Vector2 pos)
        {
            IsItemEnabledNode node = CreateInstance<IsItemEnabledNode>();
            node.name = NODE_NAME;
            node.rect = new Rect(pos.x, pos.y, 150, 100);

            node.CreateInput(ITEM_INPUT_NAME, ITEM_INPUT_NAME);
            node.CreateOutput(OUTPUT_NAME, "Bool");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The copy is offset by 20 units from this node's rect and keeps the same item
            // reference.
            IsItemEnabledNode node = (IsItemEnabledNode) Create(rect.position + new Vector2(20, 20));
            node._item = _item;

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
            // Any index other than 0 throws NotExistingOutputException, tagged with this node's
            // ID.
            if (output != OUTPUT_INDEX)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            GetInputValue(Inputs[ITEM_INPUT_INDEX], ref _item, canvas);

            return CastValue<T>(_item.BaseRuntimeData.IsEnabled);
        }
    }
}
