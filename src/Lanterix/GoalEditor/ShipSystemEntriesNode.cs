/*
 * Source node with no inputs that outputs StatsManager's SystemUpgradeEntries on its one list
 * output. It keeps no fields, and it is the usual feed for the ship system operation filter.
 */
using NodeEditorFramework;
using RG.Lanterix.Common;
using RG.Lanterix.EventEditor;
using RG.Lanterix.NodeEditor;
using UnityEngine;

namespace RG.Lanterix.GoalEditor
{
    [NodeAttribute(false, "Game Stats/Crafting/Ship system Entries Node", typeof(Goal), typeof(ConditionEvent))]
    public class ShipSystemEntriesNode : GoalNode
    {
        private const string ID = "GE_ShipSystemEntriesNode";

        private const int OUTPUT_INDEX = 0;
        private const string OUTPUT_NAME = "Output";
        private const string NODE_NAME = "Ship system Entries";

        public override string GetID
        {
            get
            {
                return ID;
            }
        }

        public override Node Create(Vector2 pos)
        {
            ShipSystemEntriesNode node = ScriptableObject.CreateInstance<ShipSystemEntriesNode>();

            node.rect = new Rect(pos.x, pos.y, 150, 75);
            node.name = NODE_NAME;

            // Uses ListConnection.ID so the output can connect to list inputs.
            node.CreateOutput(OUTPUT_NAME, ListConnection.ID);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // Nothing to copy; pos is ignored and the copy is offset 20 units from this node's
            // rect.
            return Create(this.rect.position + new Vector2(20, 20));
        }

        protected override void NodeGUI()
        {

        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            if(output != OUTPUT_INDEX)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            // The list is read from the manager on each call, so later changes to the stats show
            // up in the next evaluation.
            return CastValue<T>(StatsManager.Instance.SystemUpgradeEntries);
        }
    }
}
