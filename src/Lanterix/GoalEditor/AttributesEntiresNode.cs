/*
 * A goal editor node with one list output that, when read, returns the stats manager's
 * TestStatsEntries list.
 */
using NodeEditorFramework;
using RG.Lanterix.Common;
using RG.Lanterix.EventEditor;
using RG.Lanterix.NodeEditor;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.GoalEditor
{
    [Node(false, "Game Stats/Stat Attributes Node", typeof(Goal), typeof(ConditionEvent))]
    public class AttributesEntiresNode : GoalNode
    {
        public const string ID = "PE_AttributesEntriesNode";

        private const string NODE_NAME = "Attributes Entries Node";
        private const string OUTPUT_NAME = "List" ;
        private const int OUTPUT_INDEX = 0;

        public override string GetID { get => ID; }

        public override Node Create(Vector2 pos)
        {
            AttributesEntiresNode node_default = CreateInstance<AttributesEntiresNode>();

            // A fixed 150 by 75 box; its only output sits at index 0, which matches OUTPUT_INDEX.
            node_default.rect = new Rect(pos.x, pos.y, 150, 75);
            node_default.name = NODE_NAME;
            node_default.CreateOutput(OUTPUT_NAME, ListConnection.ID);

            return node_default;
        }

        public override Node Duplicate(Vector2 pos)
        {
            return Create(rect.position + new Vector2(20, 20));
        }

        /// <summary>
        /// The node body draws nothing.
        /// </summary>
        protected override void NodeGUI()
        {
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // The list is read from StatsManager.Instance on each call and cast by CastValue to
            // the requested type. Any index other than 0 throws NotExistingOutputException with
            // this node's ID.
            switch (output)
            {
                case OUTPUT_INDEX:
                    return CastValue<T>(StatsManager.Instance.TestStatsEntries);
                default:
                    throw new NotExistingOutputException(GetID, output);
            }
        }
    }
}
