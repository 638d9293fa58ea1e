/*
 * Node that adds a signed amount to an item's durability when flow reaches it, then passes flow
 * on. Create adds the ports in the order the index constants assume: In, Item and Value as inputs,
 * and one Out. Duplicate copies the stored item and delta onto a fresh node. Execute refreshes
 * both fields from their inputs, applies the change, then runs the node linked to Out.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Supplies Nodes/Items/Change item durability Node", new System.Type[]
    {
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(ExpeditionEvent)
    })]
    public class ChangeItemDurabilityNode : ResourceNode
    {
        public const string ID = "EE_changeItemDurabilityNode";
        private const string INPUT_IN_NAME = "In";
        private const string INPUT_ITEM_NAME = "Item";
        private const string INPUT_INT_VALUE = "Value";
        private const string OUTPUT_OUT_NAME = "Out";

        // These indices match the order in which Create adds the ports, so reordering those calls
        // without updating the constants breaks Execute.
        private const int INPUT_IN_INDEX = 0;
        private const int INPUT_ITEM_INDEX = 1;
        private const int INPUT_DURABAILITY_INDEX = 2;
        private const int OUTPUT_OUT_INDEX = 0;

        // These fields hold the last item and delta used; Execute overwrites them from the
        // connected inputs before use, and Duplicate copies them.
        [UnityEngine.SerializeField] private Item _item;
        [UnityEngine.SerializeField] private int _durabilityDelta;

        public override string GetID => ID;


        public override Node Create(UnityEngine.Vector2 pos)
        {
            ChangeItemDurabilityNode node = CreateInstance<ChangeItemDurabilityNode>();
            node.rect = new UnityEngine.Rect(pos.x, pos.y, 180, 130);
            node.name = "Change item durabaility";

            node.CreateMutliInput(INPUT_IN_NAME, "Flow");
            node.CreateInput(INPUT_ITEM_NAME, INPUT_ITEM_NAME);
            node.CreateInput(INPUT_INT_VALUE, "Int");
            node.CreateOutput(OUTPUT_OUT_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(UnityEngine.Vector2 pos)
        {
            // The pos argument is not used; the copy is placed 20 units right of and below this
            // node.
            ChangeItemDurabilityNode node = (ChangeItemDurabilityNode) Create(rect.position + new UnityEngine.Vector2(20, 20));
            node._item = _item;
            node._durabilityDelta = _durabilityDelta;

            return node;
        }

        protected override void NodeEnable()
        {
            // nothing to do
        }

        protected override void NodeGUI()
        {
            // nothing to do
        }

        public override void Execute(NodeCanvas canvas)
        {
            this.GetInputValue(Inputs[INPUT_ITEM_INDEX], ref _item, canvas);
            this.GetInputValue(Inputs[INPUT_DURABAILITY_INDEX], ref _durabilityDelta, canvas);

            // The delta is added as given, so a negative value lowers durability: 50 with a delta
            // of -10 becomes 40.
            _item.RuntimeData.Durability += _durabilityDelta;

            CheckAreAllFlowOutputsConnected();

            // Flow continues through the single Out port only after the durability change is
            // applied.
            Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
