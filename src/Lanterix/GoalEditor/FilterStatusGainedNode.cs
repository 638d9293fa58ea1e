/*
 * Filters character status change entries by whether the status was gained or lost. The boolean
 * comes from input 1 when that socket is connected; otherwise the serialized
 * _filterForStatusGained, set to true in Create, is used. UpdateResults rebuilds the serialized
 * _result on every GetValue call, before the output index is checked. It logs each entry as it is
 * examined.
 */
using System.Collections.Generic;
using NodeEditorFramework;
using UnityEngine;
using RG.Lanterix.Common;
using RG.Lanterix.NodeEditor;
using System.Collections;

namespace RG.Lanterix.GoalEditor
{
    [Node(false, "Game Stats/Character Status Change/Filter Status Gained Node", typeof(Goal), typeof(EventEditor.ConditionEvent))]
    public class FilterStatusGainedNode : GoalNode
    {
        private const string ID = "GE_FilterStatusGainedNode";

        [SerializeField]
        private List<CharacterStatusChangeStatsEntry> _result;

        [SerializeField]
        private bool _filterForStatusGained;

        private const int OUTPUT_INDEX = 0;
        private const int INPUT_INDEX = 0;
        private const int INPUT_BOOL_INDEX = 1;

        private const string INPUT_STATUS_CHANGES_TEXT = "Status Changes List";
        private const string INPUT_FILTER_STATUS_TEXT = "Filter for status gained";
        private const string OUTPUT_FILTER_LIST_TEXT = "Filtered List";

        private const string NODE_NAME = "Filter Status Gained";

        public override string GetID
        {
            get
            {
                return ID;
            }
        }

        public override Node Create(Vector2 pos)
        {
            FilterStatusGainedNode node = ScriptableObject.CreateInstance<FilterStatusGainedNode>();

            node.rect = new Rect(pos.x, pos.y, 250, 75);
            node.name = NODE_NAME;

            node.CreateInput(INPUT_STATUS_CHANGES_TEXT, ListConnection.ID);
            node.CreateInput(INPUT_FILTER_STATUS_TEXT, "Bool");
            node.CreateOutput(OUTPUT_FILTER_LIST_TEXT, ListConnection.ID);

            // New nodes keep gained statuses by default until the input or a saved value changes
            // this.
            node._filterForStatusGained = true;

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            FilterStatusGainedNode node = (FilterStatusGainedNode)Create(this.rect.position + new Vector2(20, 20));

            // Copies the reference to the last result list and the filter flag.
            node._result = this._result;
            node._filterForStatusGained = this._filterForStatusGained;

            return node;
        }

        protected override void NodeEnable()
        {
        }

        protected override void NodeGUI()
        {
        }

        private void UpdateResults(NodeCanvas canvas)
        {
            // The flag is read only when a link exists, so an unconnected node keeps its stored or
            // default value.
            if (Inputs[INPUT_BOOL_INDEX].isConnected)
            {
                GetInputValue<bool>(Inputs[INPUT_BOOL_INDEX], ref _filterForStatusGained, canvas);
            }

            List<CharacterStatusChangeStatsEntry> tempList = new List<CharacterStatusChangeStatsEntry>();

            IList results = null;
            // The list is read as a non-generic IList, so any list type passed over the connection
            // is accepted here.
            GetInputValue<IList>(Inputs[INPUT_INDEX], ref results, canvas);

            foreach (object entry in results)
            {
                // A direct cast: an item of any other type throws InvalidCastException.
                CharacterStatusChangeStatsEntry statusEntry = (CharacterStatusChangeStatsEntry)entry;
                Debug.Log($"Entry status change day {statusEntry.Day}, status gained: {statusEntry.StatusGained}, filter for status gained: {_filterForStatusGained}");

                // For example, entries with gained values true, false and true keep 2 entries when
                // the filter is true and 1 entry when it is false.
                if (statusEntry.StatusGained == _filterForStatusGained)
                {
                    Debug.Log("Adding entry to filtered list");
                    tempList.Add(statusEntry);
                }
            }

            Debug.Log($"Filtered list count: {tempList.Count}");
            // A new list is assigned each time, so earlier results handed downstream are not
            // changed.
            _result = tempList;
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // Runs before the index check, so _result is rebuilt even when the call then throws.
            UpdateResults(canvas);

            if (output != OUTPUT_INDEX)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            return CastValue<T>(_result);
        }
    }
}
