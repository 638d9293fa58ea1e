/*
 * Flow node that writes a durability value into an item's runtime data. Execution enters through
 * the multi-connection In input. Execute reads the item and the integer value from inputs 1 and 2
 * and sets Durability. It then runs the base flow-output check and executes the node connected to
 * Out.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Supplies Nodes/Items/Set item durability Node", new System.Type[]
{
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(ExpeditionEvent),
    })]
    public class SetItemDurabilityNode : ResourceNode
    {
        public const string ID = "EE_setItemDurabilityNode";

        private const string INPUT_IN_NAME = "In";
        private const string INPUT_ITEM_NAME = "Item";
        private const string INPUT_INT_VALUE = "Value";
        private const string OUTPUT_OUT_NAME = "Out";

        // These indices follow the order in which Create adds the inputs: In, then Item, then
        // Value.
        private const int INPUT_IN_INDEX = 0;
        private const int INPUT_ITEM_INDEX = 1;
        private const int INPUT_DURABAILITY_INDEX = 2;
        private const int OUTPUT_OUT_INDEX = 0;

        // Concrete Item type; Execute writes through its RuntimeData rather than BaseRuntimeData.
        [SerializeField]
        private Item _item;

        // Serialized value passed by ref to GetInputValue, so the Int input can replace it.
        [SerializeField]
        private int _durability;

        public override string GetID
        {
            get { return ID; }
        }

        public override Node Create(Vector2 pos)
        {
            SetItemDurabilityNode node = CreateInstance<SetItemDurabilityNode>();
            node.rect = new Rect(pos.x, pos.y, 180, 130);
            node.name = "Set Item durabaility";

            node.CreateMutliInput(INPUT_IN_NAME, "Flow");
            node.CreateInput(INPUT_ITEM_NAME, INPUT_ITEM_NAME);
            node.CreateInput(INPUT_INT_VALUE, "Int");

            node.CreateOutput(OUTPUT_OUT_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            SetItemDurabilityNode node = (SetItemDurabilityNode) Create(rect.position + new Vector2(20, 20));
            node._item = _item;
            node._durability = _durability;

            return node;
        }

        protected override void NodeEnable()
        {

        }

        protected override void NodeGUI()
        {

        }

        public override void Execute(NodeCanvas canvas)
        {
            GetInputValue(Inputs[INPUT_ITEM_INDEX], ref _item, canvas);
            GetInputValue(Inputs[INPUT_DURABAILITY_INDEX], ref _durability, canvas);

            // The integer is stored as given; nothing in this node clamps it.
            _item.RuntimeData.Durability = _durability;

            CheckAreAllFlowOutputsConnected();

            // Carries execution into the node across the Out connection, after the durability has
            // been written.
            Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
