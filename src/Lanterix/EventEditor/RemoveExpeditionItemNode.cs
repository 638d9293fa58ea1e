/*
 * Removes an item from the expedition when flow reaches the node. Execute reads the item from its
 * Item input into _item and passes it to ExpeditionManager.Instance.RemoveExpeditionItem. It then
 * checks the flow outputs and runs the node connected to Out. The removal always happens before
 * control moves on, so nodes further along see the expedition without the item.
 */
using System;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
    {
    [Node (false, "Expedition Nodes/Remove Expedition Item Node",
        new Type[] {
            typeof (SurvivalEvent),
            typeof (ReportEvent),
            typeof (SystemEvent),
            typeof (NodeFunction),
            typeof(SystemStatusEvent),
            typeof(ExpeditionEvent)
        })]
    public class RemoveExpeditionItemNode : ExpeditionNode
        {
        public const string ID = "EE_RemoveExpeditionItemNode";
        public override string GetID { get { return ID; } }
        private const string INPUT_ITEM_NAME = "Item";
        private const string INPUT_IN_NAME = "In";
        private const string OUTPUT_OUT_NAME = "Out";
        // Create adds the flow input first and the item input second, which gives In index 0 and
        // Item index 1.
        private const int INPUT_ITEM_INDEX = 1;
        private const int INPUT_IN_INDEX = 0;
        private const int OUTPUT_OUT_INDEX = 0;

        // Passed by ref to GetInputValue on each Execute; Duplicate copies it to the new node.
        [SerializeField] private IItem _item;

        private const string NODE_NAME = "Remove Expedition Item";

        public override Node Create(Vector2 pos)
            {
            RemoveExpeditionItemNode node = CreateInstance<RemoveExpeditionItemNode>();
            node.rect = new Rect(pos.x, pos.y, 170, 50);
            node.name = NODE_NAME;
            node.CreateMutliInput(INPUT_IN_NAME, "Flow");
            // The item port's connection type string is "Item", reusing its label.
            node.CreateInput(INPUT_ITEM_NAME, INPUT_ITEM_NAME);
            node.CreateOutput(OUTPUT_OUT_NAME, "Flow");
            return node;
            }

        public override Node Duplicate(Vector2 pos)
            {
            // The copy is built by Create 20 units right and down of this node, with fresh ports
            // and the same _item; pos is ignored.
            var node = (RemoveExpeditionItemNode) Create(rect.position + new Vector2(20, 20));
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
            // The item is read first and then removed, so each run acts on whatever is connected
            // at that moment.
            ExpeditionManager.Instance.RemoveExpeditionItem(_item);

            // The flow-output check and the hand-off to the next node come after the removal.
            CheckAreAllFlowOutputsConnected();
            Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
            }
        }
    }
