/*
 * Flow node that upgrades an item when its rules allow it. It is entered through the
 * multi-connection In input. Execute takes the item from input 1 and chooses one of three paths,
 * depending on whether the item is a Remedium and on the _upgradeDamagedItem flag. It then runs
 * the base flow-output check and continues to the node connected to Out.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Supplies Nodes/Items/Upgrade Item Node", new System.Type[]
    {
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent), 
    })]
    public class UpgradeItemNode : ResourceNode
    {
        public const string ID = "EE_UpgradeItemNode";
        
        [SerializeField]
        private IItem _item;

        // This flag has no input knob and comes only from the serialized field; it selects the
        // repair-then-upgrade path for items that are not a Remedium.
        [SerializeField]
        private bool _upgradeDamagedItem;

        private const string INPUT_IN_NAME = "In";
        private const string INPUT_ITEM_NAME = "Item";
        private const string OUTPUT_OUT_NAME = "Out";

        private const int INPUT_IN_INDEX = 0;
        private const int INPUT_ITEM_INDEX = 1;
        private const int OUTPUT_OUT_INDEX = 0;

        private const string OUTPUT_NOT_CONNECTED_MESSAGE = "Output is not connected";

        public override string GetID
        {
            get { return ID; }
        }

        public override Node Create(Vector2 pos)
        {
            UpgradeItemNode node = CreateInstance<UpgradeItemNode>();
            node.rect = new Rect(pos.x, pos.y, 180, 130);
            node.name = "Upgrade Item";

            node.CreateMutliInput(INPUT_IN_NAME, "Flow");
            node.CreateInput(INPUT_ITEM_NAME, INPUT_ITEM_NAME);
            node.CreateOutput(OUTPUT_OUT_NAME, "Flow");
            
            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            UpgradeItemNode node = (UpgradeItemNode) Create(rect.position + new Vector2(20, 20));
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

        public override void Execute(NodeCanvas canvas)
        {
            GetInputValue(Inputs[INPUT_ITEM_INDEX], ref _item, canvas);

            // A Remedium is upgraded only when IsUpgradable is true; _upgradeDamagedItem has no
            // effect on it.
            if (_item is Remedium)
            {
                if (_item.IsUpgradable())
                {
                    _item.Upgrade();
                }
            }
            else
            {
                if (_upgradeDamagedItem == true)
                {
                    // Repair-then-upgrade path: it skips IsUpgradable and requires only that the
                    // item is not at max level. The item here must be an Item, or the cast below
                    // throws InvalidCastException.
                    if (_item.IsMaxLevel() == false)
                    {
                        ((Item) _item).Repair();
                        _item.Upgrade();
                    }
                }
                else
                {
                    // Without the flag, an item that is not a Remedium is upgraded only when
                    // IsUpgradable allows it.
                    if (_item.IsUpgradable())
                    {
                        _item.Upgrade();
                    }
                }
            }

            CheckAreAllFlowOutputsConnected();
            Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
