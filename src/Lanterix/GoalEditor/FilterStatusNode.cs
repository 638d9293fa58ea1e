/*
 * Filters character status change entries to those whose ChangedStatusId equals the Id of a chosen
 * CharacterStatus. The status comes from input 1 when it is connected and otherwise from the
 * serialized _filterForStatus. UpdateResults rebuilds _result on each GetValue call before the
 * output index is checked. Duplicate copies both the status and the last result.
 */
using System.Collections.Generic;
using NodeEditorFramework;
using UnityEngine;
using RG.Lanterix.Common;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using System.Collections;

namespace RG.Lanterix.GoalEditor
{
    [Node(false, "Game Stats/Character Status Change/Filter Status Node", typeof(Goal), typeof(EventEditor.ConditionEvent))]
    public class FilterStatusNode : GoalNode
    {
        private const string ID = "GE_FilterStatusNode";

        [SerializeField]
        private List<CharacterStatusChangeStatsEntry> _result;

        [SerializeField]
        private CharacterStatus _filterForStatus;

        private const int OUTPUT_INDEX = 0;
        private const int INPUT_INDEX = 0;
        private const int INPUT_STATUS_INDEX = 1;

        private const string INPUT_STATUS_CHANGES_TEXT = "Status Changes List";
        private const string INPUT_FILTER_STATUS_TEXT = "Filter for status";
        private const string OUTPUT_FILTER_LIST_TEXT = "Filtered List";

        private const string NODE_NAME = "Filter Character Status";

        public override string GetID
        {
            get
            {
                return ID;
            }
        }

        public override Node Create(Vector2 pos)
        {
            FilterStatusNode node = ScriptableObject.CreateInstance<FilterStatusNode>();

            node.rect = new Rect(pos.x, pos.y, 250, 75);
            node.name = NODE_NAME;

            node.CreateInput(INPUT_STATUS_CHANGES_TEXT, ListConnection.ID);
            // Typed "CharacterStatusConnection", so only sockets of that type can connect here.
            node.CreateInput(INPUT_FILTER_STATUS_TEXT, "CharacterStatusConnection");
            node.CreateOutput(OUTPUT_FILTER_LIST_TEXT, ListConnection.ID);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            FilterStatusNode node = (FilterStatusNode)Create(this.rect.position + new Vector2(20, 20));

            node._result = this._result;
            node._filterForStatus = this._filterForStatus;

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
            // The status is replaced only when a link exists; otherwise the stored one is used.
            if (Inputs[INPUT_STATUS_INDEX].isConnected)
            {
                GetInputValue<CharacterStatus>(Inputs[INPUT_STATUS_INDEX], ref _filterForStatus, canvas);
            }

            List<CharacterStatusChangeStatsEntry> tempList = new List<CharacterStatusChangeStatsEntry>();

            IList results = null;
            // Read as a plain IList, and each item is cast below.
            GetInputValue<IList>(Inputs[INPUT_INDEX], ref results, canvas);

            foreach (object entry in results)
            {
                // A direct cast: an item that is not a CharacterStatusChangeStatsEntry throws.
                CharacterStatusChangeStatsEntry statusEntry = (CharacterStatusChangeStatsEntry)entry;

                // For example, with a status whose Id is 4, changes with ids 4, 2 and 4 keep the
                // two entries with id 4.
                if (statusEntry.ChangedStatusId == _filterForStatus.Id)
                {
                    tempList.Add(statusEntry);
                }
            }

            _result = tempList;
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // The list is rebuilt before the output check, so a bad index still refreshes _result.
            UpdateResults(canvas);

            if (output != OUTPUT_INDEX)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            return CastValue<T>(_result);
        }
    }
}
