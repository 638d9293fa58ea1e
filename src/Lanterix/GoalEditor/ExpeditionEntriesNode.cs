/*
 * Source node with no inputs that outputs StatsManager's expedition stats list on one list output.
 * It keeps no state, so duplicating it just makes a fresh node.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Common;
using UnityEngine;
using RG.Lanterix.EventEditor;

namespace RG.Lanterix.GoalEditor
{
    [NodeAttribute(false, "Game Stats/Expeditions/Expedition Entries Node", typeof(Goal), typeof(SystemEvent), typeof(ConditionEvent))]
    public class ExpeditionEntriesNode : GoalNode
    {
        public const string ID = "GE_ExpeditionEntriesNode";
        private const string NODE_NAME = "Get Expedition Entries";
        private const string OUTPUT_NAME = "Entries";

        private const int OUTPUT_INDEX = 0;

        public override string GetID
        {
            get
            {
                return ID;
            }
        }

        public override Node Create(Vector2 pos)
        {
            ExpeditionEntriesNode node = ScriptableObject.CreateInstance<ExpeditionEntriesNode>();

            node.rect = new Rect(pos.x, pos.y, 150, 75);
            node.name = NODE_NAME;

            node.CreateOutput(OUTPUT_NAME, ListConnection.ID);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // No fields to copy; the pos argument is ignored and the copy is offset 20 units from
            // this node's rect.
            return Create(this.rect.position + new Vector2(20, 20));
        }

        protected override void NodeGUI()
        {

        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // Output 0 is the only socket, created by Create.
            if(output != OUTPUT_INDEX)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            // Returns the manager's list as it stands at call time; nothing is cached between
            // evaluations.
            return CastValue<T>(StatsManager.Instance.ExpeditionStatsEntries);
        }
    }
}
