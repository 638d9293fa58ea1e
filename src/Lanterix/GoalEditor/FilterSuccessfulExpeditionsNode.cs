/*
 * Keeps the expedition stats entries whose IsSuccessful flag equals a chosen boolean. The list is
 * on input 0 and the flag on input 1. The flag is read into the serialized _isSuccessful by
 * reference on every call, with no check for a connection, and the filtered list is built new for
 * each call and not stored.
 */
using System.Collections.Generic;
using RG.Lanterix.Common;
using RG.Lanterix.EventEditor;
using RG.Lanterix.NodeEditor;
using NodeEditorFramework;
using UnityEngine;

namespace RG.Lanterix.GoalEditor
{
    [NodeAttribute(false, "Game Stats/Expeditions/Filter Successful Expeditions Node", typeof(Goal), typeof(SystemEvent), typeof(ConditionEvent))]
    public class FilterSuccessfulExpeditionsNode : GoalNode
    {
        public const string ID = "GE_FilterSuccessfulExpeditionsNode";
        private const string NODE_NAME = "Filter Successful Expeditions";

        private const string LIST_INPUT_NAME = "Expeditions Entries";
        private const string SUCCESS_INPUT_NAME = "Is Successfull";
        private const string OUTPUT_LIST_NAME = "Filtered List";

        private const int LIST_INPUT_INDEX = 0;
        private const int SUCCESS_INPUT_INDEX = 1;

        private const int FILTERED_OUTPUT_INDEX = 0;

        /// <summary>
        /// Defaults to false, so a new node keeps failed expeditions until the input or a saved
        /// value says otherwise.
        /// </summary>
        [SerializeField]
        private bool _isSuccessful;

        public override string GetID
        {
            get
            {
                return ID;
            }
        }

        public override Node Create(Vector2 pos)
        {
            FilterSuccessfulExpeditionsNode node = ScriptableObject.CreateInstance<FilterSuccessfulExpeditionsNode>();
            // The node is 150 by 100 to fit two inputs.
            node.rect = new Rect(pos.x, pos.y, 150, 100);
            node.name = NODE_NAME;

            node.CreateInput(LIST_INPUT_NAME, ListConnection.ID);
            node.CreateInput(SUCCESS_INPUT_NAME, "Bool");
            node.CreateOutput(OUTPUT_LIST_NAME, ListConnection.ID);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            FilterSuccessfulExpeditionsNode node = (FilterSuccessfulExpeditionsNode)Create(this.rect.position + new Vector2(20, 20));
            // Only the success flag is copied; this node stores no list.
            node._isSuccessful = _isSuccessful;

            return node;
        }

        protected override void NodeEnable()
        {
        }

        protected override void NodeGUI()
        {

        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            if(output != FILTERED_OUTPUT_INDEX)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            List<ExpeditionStatsEntry> entries = null;
            // The list field starts as null and is filled through the ref parameter.
            GetInputValue<List<ExpeditionStatsEntry>>(Inputs[LIST_INPUT_INDEX], ref entries, canvas);
            GetInputValue<bool>(Inputs[SUCCESS_INPUT_INDEX], ref _isSuccessful, canvas);

            // For example, entries flagged true, false and true yield the two true entries when
            // _isSuccessful is true. FindAll gives a new list and leaves the input list unchanged.
            return CastValue<T>(entries.FindAll(entry => entry.IsSuccessful == _isSuccessful));
        }
    }
}
