/*
 * Removes an item from the list of items to find at a given expedition destination when flow
 * reaches the node. Execute reads the destination and the item from their inputs into _destination
 * and _item. It passes both to ExpeditionManager.Instance.RemoveExpeditionItemToFind, then checks
 * the flow outputs and runs the node wired to Out. Both values are read fresh on every run before
 * the manager is called.
 */
using System;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
    {
    [Node (false, "Expedition Nodes/Remove Expedition Item To Find Node",
        new Type[] {
            typeof (SurvivalEvent),
            typeof (ReportEvent),
            typeof (SystemEvent),
            typeof (NodeFunction),
            typeof(SystemStatusEvent),
            typeof(ExpeditionEvent)
        })]
    public class RemoveExpeditionItemToFindNode : ExpeditionNode
        {
        public const string ID = "EE_RemoveExpeditionItemToFindNode";
        public override string GetID { get { return ID; } }
        private const string INPUT_DESTINATION_NAME = "Destination";
        private const string INPUT_ITEM_NAME = "Item";
        private const string INPUT_IN_NAME = "In";
        private const string OUTPUT_OUT_NAME = "Out";
        // Indices follow the order of the Create calls: flow In at 0, Destination at 1, Item at 2.
        // Changing the order in Create means renumbering these.
        private const int INPUT_IN_INDEX = 0;
        private const int INPUT_DESTINATION_INDEX = 1;
        private const int INPUT_ITEM_INDEX = 2;
        private const int OUTPUT_OUT_INDEX = 0;

        // Both fields are passed by ref to GetInputValue on each Execute, and Duplicate copies
        // both to the new node.
        [SerializeField] private ExpeditionDestination _destination;
        [SerializeField] private IItem _item;

        private const string NODE_NAME = "Remove Expedition Item To Find";

        public override Node Create(Vector2 pos)
            {
            RemoveExpeditionItemToFindNode node = CreateInstance<RemoveExpeditionItemToFindNode>();
            // At 250, this node is wider than the 170 used by the other expedition action nodes.
            node.rect = new Rect(pos.x, pos.y, 250, 50);
            node.name = NODE_NAME;
            node.CreateMutliInput(INPUT_IN_NAME, "Flow");
            node.CreateInput(INPUT_DESTINATION_NAME, "ExpeditionDestination");
            // The item port's connection type string is "Item", reusing its label.
            node.CreateInput(INPUT_ITEM_NAME, INPUT_ITEM_NAME);
            node.CreateOutput(OUTPUT_OUT_NAME, "Flow");
            return node;
            }

        public override Node Duplicate(Vector2 pos)
            {
            // The copy is built by Create 20 units right and down of this node, with fresh ports
            // and both stored values; pos is ignored.
            var node = (RemoveExpeditionItemToFindNode) Create(rect.position + new Vector2(20, 20));
            node._destination = _destination;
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
            GetInputValue(Inputs[INPUT_DESTINATION_INDEX], ref _destination, canvas);
            GetInputValue(Inputs[INPUT_ITEM_INDEX], ref _item, canvas);
            // The destination and the item are read into the fields first, so the manager receives
            // the values connected at the time of this run.
            ExpeditionManager.Instance.RemoveExpeditionItemToFind(_destination, _item);

            // The flow-output check and the hand-off to the next node come after the removal.
            CheckAreAllFlowOutputsConnected();
            Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
            }
        }
    }
