/*
 * Flow node that sets an item's IsEnabled flag. Its In input accepts several flow connections.
 * When executed, the node takes the item and the Bool to set from its inputs and writes the flag
 * into the item's base runtime data. It then runs the base flow-output check and continues
 * execution into the node connected to Out. Duplicate copies both the serialized item and the
 * serialized value, and Execute passes them by ref to GetInputValue.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Supplies Nodes/Items/Set Item Enabled Node", new System.Type[]
    {
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent),
    })]
    public class SetItemEnabledNode : ResourceNode
    {
        private const string INPUT_NOT_CONNECTED_MESSAGE = "Input is not connected";
        private const string OUTPUT_NOT_CONNECTED_MESSAGE = "Output is not connected";
        private const string ITEM_NOT_CONNECTED_MESSAGE = "No item set in SetItemEnabledNode";

        public const string ID = "GE_SetItemEnabledNode";

        private const string NODE_NAME = "Set Item Enabled";
        private const string FLOW_OUTPUT_NAME = "Out";
        private const string FLOW_INPUT_NAME = "In";
        private const string VALUE_INPUT_NAME = "Value to Set";
        private const string ITEM_INPUT_NAME = "Item";

        // Input indices follow Create's order of In, Item, Value, which is why the value is index
        // 2 and the item index 1 despite the order they are declared in.
        private const int FLOW_INPUT_INDEX = 0;
        private const int FLOW_OUTPUT_INDEX = 0;
        private const int VALUE_INPUT_INDEX = 2;
        private const int ITEM_INPUT_INDEX = 1;

        [SerializeField]
        private IItem _item;

        // Starts as true for a newly created node.
        [SerializeField]
        private bool _valueToSet = true;

        public override string GetID
        {
            get { return ID; }
        }

        public override Node Create(Vector2 pos)
        {
            SetItemEnabledNode node = CreateInstance<SetItemEnabledNode>();
            node.name = NODE_NAME;
            node.rect = new Rect(pos.x, pos.y, 150, 100);

            node.CreateMutliInput(FLOW_INPUT_NAME, "Flow");
            node.CreateInput(ITEM_INPUT_NAME, ITEM_INPUT_NAME);
            node.CreateInput(VALUE_INPUT_NAME, "Bool");

            node.CreateOutput(FLOW_OUTPUT_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            SetItemEnabledNode node = (SetItemEnabledNode) Create(rect.position + new Vector2(20, 20));
            node._valueToSet = _valueToSet;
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

        public override void Execute(NodeCanvas canvas)
        {
            GetInputValue(Inputs[ITEM_INPUT_INDEX], ref _item, canvas);
            // Both inputs are taken when the node executes, not when it is created.
            GetInputValue(Inputs[VALUE_INPUT_INDEX], ref _valueToSet, canvas);

            _item.BaseRuntimeData.IsEnabled = _valueToSet;

            CheckAreAllFlowOutputsConnected();

            // Hands execution to the node connected to Out once the flag is set.
            Outputs[FLOW_OUTPUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
