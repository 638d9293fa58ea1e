/*
 * Source node that outputs StatsManager's current crafting stats list through one list output and
 * takes no inputs. Each evaluation reads the list fresh and keeps a reference to it in _result.
 */
using System.Collections.Generic;
using RG.Lanterix.Common;
using RG.Lanterix.EventEditor;
using RG.Lanterix.NodeEditor;
using NodeEditorFramework;
using UnityEngine;

namespace RG.Lanterix.GoalEditor
{
    [NodeAttribute(false, "Game Stats/Crafting/Crafting Entries Node", typeof(Goal), typeof(ConditionEvent))]
    public class CraftingEntriesNode : GoalNode
    {
        private const string ID = "GE_CraftingEntriesNode";
        /// <summary>
        /// Not serialized; it only holds the list from the most recent GetValue call.
        /// </summary>
        private List<CraftingStatsEntry> _result;

        private const int OUTPUT_INDEX = 0;
        private const string OUTPUT_NAME = "Output";
        private const string NODE_NAME = "Crafting Entries";

        public override string GetID
        {
            get
            {
                return ID;
            }
        }

        public override Node Create(Vector2 pos)
        {
            CraftingEntriesNode node = ScriptableObject.CreateInstance<CraftingEntriesNode>();

            node.rect = new Rect(pos.x, pos.y, 150, 75);
            node.name = NODE_NAME;

            // Uses ListConnection.ID so the output can feed list inputs, such as the crafting
            // operation filter.
            node.CreateOutput(OUTPUT_NAME, ListConnection.ID);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            CraftingEntriesNode node = (CraftingEntriesNode)Create(this.rect.position + new Vector2(20, 20));
            // The assignment copies the reference, so both nodes point to the same list object
            // until the copy is evaluated again.
            node._result = this._result;

            return node;
        }

        protected override void NodeGUI()
        {

        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // The fetch happens before the output check, so _result is refreshed even when the
            // call then throws for a bad index.
            _result = StatsManager.Instance.CraftingStatsEntries;

            if (output != OUTPUT_INDEX)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            return CastValue<T>(_result);
        }
    }
}
