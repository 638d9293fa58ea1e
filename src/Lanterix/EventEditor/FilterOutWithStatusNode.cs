/*
 * Builds a new character list that drops every character holding a given status, for other graph
 * nodes to read. There are no flow ports. Create lays out a list input, a status input and a list
 * output. Duplicate copies the stored status. GetValue reads both inputs on each request and
 * filters the list into a fresh one.
 */
using System;
using NodeEditorFramework;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Character Nodes/Filter Out With Status Node", new Type[]
    {
        typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction),
        typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(EndGameCanvas), typeof(Goal)
    })]
    public class FilterOutWithStatusNode : CharacterNode
    {
        public const string ID = "filterOutWithStatusNode";

        private const int OUTPUT_OUT_INDEX = 0;
        // Input indexes follow Create's order: the Characters list is 0 and the status is 1. The
        // single output is 0.
        private const int CHARACTERS_INPUT_INDEX = 0;
        private const int STATUS_INPUT_INDEX = 1;

        private const string NODE_NAME = "Filter Out With Status";
        private const string OUTPUT_NAME = "Filtered";
        private const string CHARACTERS_INPUT_NAME = "Characters";
        private const string STATUS_INPUT_NAME = "Filtered out status";

        // Serialized status. GetValue passes it by reference to the status input read, and
        // Duplicate copies it.
        [SerializeField] private CharacterStatus _status;

        #region PROPERTIES

        public override string GetID
        {
            get { return ID; }
        }

        #endregion PROPERTIES

        #region CONSTRUCTORS
        #endregion CONSTRUCTORS

        public override Node Create(Vector2 pos)
        {
            FilterOutWithStatusNode node = CreateInstance<FilterOutWithStatusNode>();
            node.rect = new Rect(pos.x, pos.y, 200, 40);

            node.name = NODE_NAME;

            node.CreateInput(CHARACTERS_INPUT_NAME, NodeSideUtilities.Connections.CHARACTER_LIST);
            node.CreateInput(STATUS_INPUT_NAME, NodeSideUtilities.Connections.CHARACTER_STATUS_CONNECTION);
            node.CreateOutput(OUTPUT_NAME, NodeSideUtilities.Connections.CHARACTER_LIST);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The copy is placed 20 units right and down of this node and keeps the stored status.
            FilterOutWithStatusNode filterOutWithStatusNode = (FilterOutWithStatusNode) Create(rect.position + new Vector2(20, 20));
            filterOutWithStatusNode._status = _status;

            return filterOutWithStatusNode;
        }

        protected override void NodeEnable()
        {
        }

        protected override void NodeGUI()
        {
        }

        protected override void OnNodeValidate()
        {
            base.OnNodeValidate();
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // Only output 0 exists. Any other index throws NodeOutputNotFoundException before
            // inputs are read.
            if (output != OUTPUT_OUT_INDEX)
            {
                throw new NodeOutputNotFoundException(output, ID);
            }

            // A fresh list is built, so the incoming list is not changed.
            List<Character> output_filteredCharacters = new List<Character>();

            List<Character> input_fliteredOutCharacters = GetInputValue<List<Character>>(Inputs[CHARACTERS_INPUT_INDEX], canvas);
            
            GetInputValue(Inputs[STATUS_INPUT_INDEX], ref _status, canvas);

            // Order is kept. Example: with A and C holding the status and B not, [A, B, C] gives
            // [B]. An empty input gives an empty result.
            for (int i = 0; i < input_fliteredOutCharacters.Count; i++)
            {
                // Statuses are matched by Id through HasStatus, not by object reference.
                if (!input_fliteredOutCharacters[i].RuntimeData.HasStatus(_status.Id))
                {
                    output_filteredCharacters.Add(input_fliteredOutCharacters[i]);
                }
            }

            return CastValue<T>(output_filteredCharacters);
        }
    }
}
