/*
 * Node that lowers an item's level by calling Downgrade on the item read from its Item input, then
 * passes flow to the node on its Out port. Create lays out the In, Item and Out ports in the order
 * the index constants assume, and Duplicate makes an offset copy that carries the stored item.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Supplies Nodes/Items/Downgrade Item Node", new[]
    {
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent)
    })]
    public class DowngradeItemNode : ResourceNode
    {
        public const string ID = "EE_DowngradeItemNode";

        // This field is overwritten from the Item input at the start of each Execute.
        [SerializeField] private IItem _item;

        private const string INPUT_IN_NAME = "In";
        private const string INPUT_ITEM_NAME = "Item";
        private const string OUTPUT_OUT_NAME = "Out";

        private const int INPUT_IN_INDEX = 0;
        private const int INPUT_ITEM_INDEX = 1;
        private const int OUTPUT_OUT_INDEX = 0;
        private const string OUTPUT_NOT_CONNECTED_MESSAGE = "Output is not connected";

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            DowngradeItemNode node = CreateInstance<DowngradeItemNode>();
            node.rect = new Rect(pos.x, pos.y, 180f, 130f);
            node.name = "Downgrade Item";

            node.CreateMutliInput(INPUT_IN_NAME, "Flow");
            node.CreateInput(INPUT_ITEM_NAME, INPUT_ITEM_NAME);
            node.CreateOutput(OUTPUT_OUT_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(Vector2 pos) // Copy Paste
        {
            // The copy is placed 20 units right of and below this node; the pos argument is not
            // used.
            DowngradeItemNode node = (DowngradeItemNode) Create(rect.position + new Vector2(20, 20));
            node._item = _item;
            return node;
        }

        protected override void NodeEnable()
        {
            // nothing to do
        }

        protected override void NodeGUI()
        {
            //nothing to do
        }

        protected override void OnNodeValidate()
        {
        }

        public override void Execute(NodeCanvas canvas)
        {
            this.GetInputValue(Inputs[INPUT_ITEM_INDEX], ref _item, canvas);

            // All effects of the downgrade are left to the item's own Downgrade method; this node
            // runs no checks of its own first.
            _item.Downgrade();

            // The output check runs after the downgrade, so the item has already changed by the
            // time the check happens.
            CheckAreAllFlowOutputsConnected();

            Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>()
                .ExecuteWithErrorHandling(canvas);
        }
    }
}
