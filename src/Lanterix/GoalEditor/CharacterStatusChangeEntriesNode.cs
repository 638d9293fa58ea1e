/*
 * A goal editor node with one list output that returns the stats manager's character status change
 * entries, reading them again on every request. The last list read is kept in _result and shared
 * with duplicates of the node.
 */
using NodeEditorFramework;
using RG.Lanterix.Common;
using RG.Lanterix.NodeEditor;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.GoalEditor
{
    [Node(false, "Game Stats/Character Status Change/Character Status Change Node", typeof(Goal), typeof(RG.Lanterix.EventEditor.ConditionEvent))]
    public class CharacterStatusChangeEntriesNode : GoalNode
    {
        private const string ID = "GE_CharacterStatusChangeEntriesNode";

        /// <summary>
        /// The last list read from the stats manager, shared by reference with duplicates.
        /// </summary>
        private List<CharacterStatusChangeStatsEntry> _result;

        private const int OUTPUT_INDEX = 0;
        private const string OUTPUT_NAME = "Output";
        private const string NODE_NAME = "Status Change Entries";

        public override string GetID { get => ID; }

        public override Node Create(Vector2 pos)
        {
            CharacterStatusChangeEntriesNode characterStatusChangeEntriesNode = CreateInstance<CharacterStatusChangeEntriesNode>();


            characterStatusChangeEntriesNode.rect = new Rect(pos.x, pos.y, 200, 75);
            characterStatusChangeEntriesNode.name = NODE_NAME;
            characterStatusChangeEntriesNode.CreateOutput(OUTPUT_NAME, ListConnection.ID);

            return characterStatusChangeEntriesNode;
        }

        public override Node Duplicate(Vector2 pos)
        {
            CharacterStatusChangeEntriesNode node = (CharacterStatusChangeEntriesNode)Create(rect.position + new Vector2(20, 20));
            // Only the reference is copied, so both nodes hold the same list object until one of
            // them reads again in GetValue.
            node._result = _result;

            return node;
        }

        protected override void NodeGUI()
        {
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // This refresh happens before the output index is checked, so a call with an invalid
            // index still updates _result before it throws.
            _result = StatsManager.Instance.CharacterStatusChangeStatsEntries;

            switch (output)
            {
                case OUTPUT_INDEX:
                    return CastValue<T>(_result);
                default:
                    throw new NotExistingOutputException(GetID, output);
            }
        }
    }
}
