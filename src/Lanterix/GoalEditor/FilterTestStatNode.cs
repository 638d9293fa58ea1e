/*
 * Filters test stats entries to those whose TestedAttributeId equals the Id of a chosen
 * CharacterAttribute. The attribute is read from input 1 by reference on every update, with no
 * connection check. UpdateResults rebuilds the serialized _result from the list on input 0 each
 * time GetValue runs, and it does so before the output index is checked.
 */
using System.Collections.Generic;
using NodeEditorFramework;
using RG.Lanterix.Common;
using RG.Lanterix.EventEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;
using System.Collections;

namespace RG.Lanterix.GoalEditor
{
    [NodeAttribute(false, "Game Stats/Filters/Filter Test Stat Node", typeof(Goal), typeof(ConditionEvent))]
    public class FilterTestStatNode : GoalNode
    {
        public const string ID = "GE_FilterTestStatNode";

        [SerializeField]
        private List<TestStatsEntry> _result;

        [SerializeField]
        private CharacterAttribute _characterAttribute;

        private const string INPUT_TEST_LIST_TEXT = "Test List";
        private const string INPUT_FILTER_STAT_TEXT = "Filter for stat";
        private const string OUTPUT_FILTER_LIST_TEXT = "Filtered List";
        private const int OUTPUT_INDEX = 0;
        private const int INPUT_INDEX = 0;
        private const int INPUT_ATTRIBUTE_INDEX = 1;

        private const string NODE_NAME = "Filter Test By Stat";

        public override string GetID
        {
            get
            {
                return ID;
            }
        }

        public override Node Create(Vector2 pos)
        {
            FilterTestStatNode node = ScriptableObject.CreateInstance<FilterTestStatNode>();

            node.rect = new Rect(pos.x, pos.y, 250, 75);
            node.name = NODE_NAME;

            node.CreateInput(INPUT_TEST_LIST_TEXT, ListConnection.ID);
            // The socket type is "Character", so links must come from outputs of that type.
            node.CreateInput(INPUT_FILTER_STAT_TEXT, "Character");
            node.CreateOutput(OUTPUT_FILTER_LIST_TEXT, ListConnection.ID);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            FilterTestStatNode node = (FilterTestStatNode)Create(this.rect.position + new Vector2(20, 20));

            node._result = this._result;
            node._characterAttribute = this._characterAttribute;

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
            // Unlike the status filters, this reads the input even when it has no link.
            GetInputValue<CharacterAttribute>(Inputs[INPUT_ATTRIBUTE_INDEX], ref _characterAttribute, canvas);

            List<TestStatsEntry> tempList = new List<TestStatsEntry>();

            IList results = null;
            // Read as a non-generic IList, and each item is then cast to TestStatsEntry, which
            // throws for other types.
            GetInputValue<IList>(Inputs[INPUT_INDEX], ref results, canvas);

            foreach (object entry in results)
            {
                TestStatsEntry statusEntry = (TestStatsEntry)entry;
                
                // For example, with an attribute whose Id is 7, tests on attributes 7, 3 and 7
                // keep the two tests on attribute 7.
                if(statusEntry.TestedAttributeId == _characterAttribute.Id)
                {
                    tempList.Add(statusEntry);
                }
            }

            // A fresh list replaces the old one, so lists already passed downstream are not
            // changed.
            _result = tempList;
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            UpdateResults(canvas);

            if(output != OUTPUT_INDEX)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            return CastValue<T>(_result);
        }
    }
}
