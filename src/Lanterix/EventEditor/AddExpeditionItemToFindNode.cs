/*
 * A flow node that, when execution reaches it, reads a destination and an item from its inputs and
 * passes both to ExpeditionManager.Instance.AddExpeditionItemToFind. It then hands execution to
 * the node on its single flow output. Create builds the ports in a fixed order, and Execute reads
 * inputs by position, so the index constants must follow that order. The serialized fields hold
 * the values that GetInputValue writes through ref, and Duplicate copies them to the clone.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [NodeAttribute(false, "Expedition Nodes/Add Expedition Item To Find Node",
        typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent),
        typeof(ExpeditionEvent))]
    public class AddExpeditionItemToFindNode : ExpeditionNode
    {
        public const string ID = "EE_AddExpeditionItemToFindNode";
        const string INPUT_DESTINATION_NAME = "Destination";
        const string INPUT_ITEM_NAME = "Item";
        const string INPUT_IN_NAME = "In";
        const string OUTPUT_OUT_NAME = "Out";


        /// <summary>
        /// In is created first in Create, so it is input 0; Destination and Item follow as 1 and 2.
        /// </summary>
        const int INPUT_IN_INDEX = 0;
        const int INPUT_DESTINATION_INDEX = 1;
        const int INPUT_ITEM_INDEX = 2;
        const int OUTPUT_OUT_INDEX = 0;

        const string NODE_NAME = "Add Expedition Item To Find";

        [SerializeField] private ExpeditionDestination _destination;
        [SerializeField] private IItem _item;

        public AddExpeditionItemToFindNode() { }

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            AddExpeditionItemToFindNode node = CreateInstance<AddExpeditionItemToFindNode>();

            node.rect = new Rect(pos.x, pos.y, 250, 50);
            node.name = NODE_NAME;

            node.CreateMutliInput(INPUT_IN_NAME, "Flow");
            node.CreateInput(INPUT_DESTINATION_NAME, "ExpeditionDestination");
            node.CreateInput(INPUT_ITEM_NAME, INPUT_ITEM_NAME);
            node.CreateOutput(OUTPUT_OUT_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The pos argument is not used: the copy is placed 20 units right and down of this
            // node, so a node at (100, 40) gets a copy at (120, 60).
            AddExpeditionItemToFindNode node = (AddExpeditionItemToFindNode)Create(rect.position + new Vector2(20, 20));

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
            // Both values are read before the manager call, so the manager sees the values from
            // this run.
            GetInputValue(Inputs[INPUT_DESTINATION_INDEX], ref _destination, canvas);
            GetInputValue(Inputs[INPUT_ITEM_INDEX], ref _item, canvas);

            ExpeditionManager.Instance.AddExpeditionItemToFind(_destination, _item);

            // The check runs after the manager has been updated and before the next node is looked
            // up on the output.
            CheckAreAllFlowOutputsConnected();

            // The next node runs inside this call, so a chain of flow nodes executes as nested
            // Execute calls.
            Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
