/*
 * Filters an expedition stats list in one of two modes chosen by the Uniques flag. When the flag
 * is true, it keeps one entry per destination id and ignores the destination. When it is false, it
 * keeps every entry whose destination id matches the destination's static data id. Both the flag
 * and the destination are read from their sockets into serialized fields by reference before the
 * list is fetched. The comparer at the end of the file defines what counts as the same destination
 * for the first mode.
 */
using System.Collections.Generic;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Common;
using UnityEngine;
using RG.Lanterix.EventEditor;
using RG.Lanterix.Survival;
using System.Linq;

namespace RG.Lanterix.GoalEditor
{
    [NodeAttribute(false, "Game Stats/Expeditions/Filter Destination Expedition Node", typeof(Goal), typeof(ConditionEvent))]
    public class FilterDestinationExpeditionNode : GoalNode
    {
        private const string ID = "GE_FilterDestinationExpeditionNode";
        private const string NODE_NAME = "Filter Destination Expedition";

        private const string INTPUT_LIST_NAME = "Expeditions";
        private const string INPUT_UNIQUE_NAME = "Uniques";
        private const string INPUT_DESTINATION_NAME = "Destination";
        private const string OUTPUT_FILTERED_LIST_NAME = "Filtered List";

        /// <summary>
        /// These three indices follow the order of CreateInput calls in Create: list, Uniques,
        /// Destination.
        /// </summary>
        private const int INTPUT_LIST_INDEX = 0;
        private const int INPUT_UNIQUE_INDEX = 1;
        private const int INPUT_DESTINATION_INDEX = 2;

        private const int OUTPUT_FILTERED_LIST_INDEX = 0;

        [SerializeField]
        private bool _uniques;

        [SerializeField]
        private ExpeditionDestination _destination;

        public override string GetID
        {
            get
            {
                return ID;
            }
        }

        public override Node Create(Vector2 pos)
        {
            FilterDestinationExpeditionNode node = ScriptableObject.CreateInstance<FilterDestinationExpeditionNode>();

            // The node is 150 by 150 to leave room for three inputs and one output.
            node.rect = new Rect(pos.x, pos.y, 150, 150);
            node.name = NODE_NAME;

            node.CreateInput(INTPUT_LIST_NAME, ListConnection.ID);
            node.CreateInput(INPUT_UNIQUE_NAME, "Bool");
            node.CreateInput(INPUT_DESTINATION_NAME, "ExpeditionDestination");
            node.CreateOutput(OUTPUT_FILTERED_LIST_NAME, ListConnection.ID);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            FilterDestinationExpeditionNode node = (FilterDestinationExpeditionNode)Create(this.rect.position + new Vector2(20, 20));

            node._destination = _destination;
            node._uniques = _uniques;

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
            if(output != OUTPUT_FILTERED_LIST_INDEX)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            List<ExpeditionStatsEntry> result = null;

            // The flag and destination are read first so the fields hold the current choices
            // before the filter runs.
            GetInputValue<bool>(Inputs[INPUT_UNIQUE_INDEX], ref _uniques, canvas);
            GetInputValue<ExpeditionDestination>(Inputs[INPUT_DESTINATION_INDEX], ref _destination, canvas);

            List<ExpeditionStatsEntry> list = GetInputValue<List<ExpeditionStatsEntry>>(Inputs[INTPUT_LIST_INDEX], canvas);

            // For example, entries with destinations A, A and B give [first A, B] when the flag is
            // true, and give both A entries when it is false with destination A.
            if(_uniques)
            {
                // Distinct keeps the first entry seen for each destination id and keeps the input
                // order.
                result = list.Distinct(new ExpeditionDestinationComparer()).ToList();
            }
            else
            {
                // Compares against _destination.StaticData.Id, so the destination must be set in
                // this mode.
                result = list.FindAll(e => e.DestinationId == _destination.StaticData.Id);
            }
          
            return CastValue<T>(result);
        }
    }

    /// <summary>
    /// Treats two expedition entries as equal when their DestinationId values match, whatever their
    /// other fields.
    /// </summary>
    class ExpeditionDestinationComparer : IEqualityComparer<ExpeditionStatsEntry>
    {
        public bool Equals(ExpeditionStatsEntry x, ExpeditionStatsEntry y)
        {
            return x.DestinationId == y.DestinationId;
        }

        public int GetHashCode(ExpeditionStatsEntry obj)
        {
            // The hash comes from the same DestinationId that Equals compares, so equal entries
            // always share a hash, as Distinct needs.
            return obj.DestinationId.GetHashCode();
        }
    }
}
