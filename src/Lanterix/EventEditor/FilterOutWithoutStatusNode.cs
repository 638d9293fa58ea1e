/*
 * Keeps only the characters that hold a given status, returning a new list for other graph nodes
 * to read. It mirrors the with-status filter with the test inverted. Create lays out a list input,
 * a status input and a list output. Duplicate copies the stored status. GetValue reads both inputs
 * on each request and fills a fresh list.
 */
using System;
using System.Collections.Generic;
using NodeEditorFramework;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Character Nodes/Filter Out Without Status Node", new Type[]
    {
        typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction),
        typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(EndGameCanvas), typeof(Goal)
    })]
    public class FilterOutWithoutStatusNode : CharacterNode
    {
        public const string ID = "filterOutWithoutStatusNode";

        private const int OUTPUT_OUT_INDEX = 0;
        // Input indexes follow Create's order: the Characters list is 0 and the required status is
        // 1 (STATUS_INPUT_INDEX below). The single output is 0.
        private const int CHARACTERS_INPUT_INDEX = 0;

        private const string NODE_NAME = "Filter Out Without Status";
        private const string OUTPUT_NAME = "Filtered";
        private const string CHARACTERS_INPUT_NAME = "Characters";
        private const string STATUS_INPUT_NAME = "Required status";
        private const int STATUS_INPUT_INDEX = 1;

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
            FilterOutWithoutStatusNode node = CreateInstance<FilterOutWithoutStatusNode>();
            node.rect = new Rect(pos.x, pos.y, 200, 40);

            node.name = NODE_NAME;

            node.CreateInput(CHARACTERS_INPUT_NAME, NodeSideUtilities.Connections.CHARACTER_LIST);
            node.CreateInput(STATUS_INPUT_NAME, NodeSideUtilities.Connections.CHARACTER_STATUS_CONNECTION);
            node.CreateOutput(OUTPUT_NAME, NodeSideUtilities.Connections.CHARACTER_LIST);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The copy sits 20 units right and down of this node and keeps the stored status.
            FilterOutWithoutStatusNode filterOutWithStatusNode = (FilterOutWithoutStatusNode) Create(rect.position + new Vector2(20, 20));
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
            // Only output 0 exists. Any other index throws NodeOutputNotFoundException before any
            // input is read.
            if (output != OUTPUT_OUT_INDEX)
            {
                throw new NodeOutputNotFoundException(output, ID);
            }

            // A new list is filled, so the incoming list is left as it is.
            List<Character> output_filteredCharacters = new List<Character>();
            List<Character> input_fliteredOutCharacters = GetInputValue<List<Character>>(Inputs[CHARACTERS_INPUT_INDEX], canvas);
            
            GetInputValue(Inputs[STATUS_INPUT_INDEX], ref _status, canvas);

            // Order is kept. Example: with A and C holding the status and B not, [A, B, C] gives
            // [A, C]. If none hold it, the result is empty.
            for (int i = 0; i < input_fliteredOutCharacters.Count; i++)
            {
                // Matching goes by status Id through HasStatus, the opposite test from the
                // with-status filter.
                if (input_fliteredOutCharacters[i].RuntimeData.HasStatus(_status.Id))
                {
                    output_filteredCharacters.Add(input_fliteredOutCharacters[i]);
                }
            }

            return CastValue<T>(output_filteredCharacters);
        }
    }
}
