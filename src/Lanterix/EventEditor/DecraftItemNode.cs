/*
 * Node that breaks an item down when flow reaches it. It removes the item, credits the player with
 * the item's recycling cost resources, schedules the item's recycling event, then continues flow.
 * The item comes from the Item input at execution time. Duplicate copies only the stored
 * reference, and the In, Item and Out indices follow the port order set in Create.
 */
using NodeEditorFramework;
using RG.Lanterix.Common;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Supplies Nodes/Items/Decraft Item Node", new[]
    {
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent)
    })]
    public class DecraftItemNode : ResourceNode
    {
        public const string ID = "EE_DecraftItemNode";

        // This field is refreshed from the Item input on every Execute and holds the last item
        // used.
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
            DecraftItemNode node = CreateInstance<DecraftItemNode>();
            node.rect = new Rect(pos.x, pos.y, 180f, 130f);
            node.name = "Decraft Item";

            node.CreateMutliInput(INPUT_IN_NAME, "Flow");
            node.CreateInput(INPUT_ITEM_NAME, INPUT_ITEM_NAME);
            node.CreateOutput(OUTPUT_OUT_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(Vector2 pos) // Copy Paste
        {
            DecraftItemNode node = (DecraftItemNode) Create(rect.position + new Vector2(20, 20));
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
            //nothing to do
        }

        public override void Execute(NodeCanvas canvas)
        {
            this.GetInputValue(Inputs[INPUT_ITEM_INDEX], ref _item, canvas);

            // The item is removed first, and the refund and the scheduled event are then read from
            // the same item reference.
            _item.Remove();
            var itemManager = Singleton<ItemManager>.Instance;

            // The resources listed in the item's current-level recycling cost are added to the
            // player's stock, so the player gets back exactly what that cost lists.
            itemManager.GetPlayerResources().AddResources(_item.GetRecyclingCostForCurrentLevel().Resources);
            // The event comes from the item's static data rather than its runtime state.
            SchedulerManager.Instance.Schedule(_item.BaseStaticData.RecyclingEvent);

            CheckAreAllFlowOutputsConnected();

            // Flow passes to the node linked to Out after the checks above.
            Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>()
                .ExecuteWithErrorHandling(canvas);
        }
    }
}
