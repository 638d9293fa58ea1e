/*
 * Produces a copy of a character list with one given character removed, for other graph nodes to
 * read. There are no flow ports. Create lays out a list input, a character input and a list
 * output. Duplicate copies the stored character. GetValue reads both inputs on each request and
 * builds the filtered list fresh.
 */
using System;
using System.Collections.Generic;
using NodeEditorFramework;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Character Nodes/Filter Out Character Node", new Type[]
    {
        typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction),
        typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(EndGameCanvas), typeof(ConditionEvent)
    })]
    public class FilterOutCharacterNode : CharacterNode
    {
        public const string ID = "filterOutCharacterNode";

        private const int OUTPUT_OUT_INDEX = 0;
        // Input indexes follow Create's order: the Characters list is 0 and the character to drop
        // is 1. The only output is 0.
        private const int CHARACTERS_INPUT_INDEX = 0;
        private const int CHARACTER_INPUT_INDEX = 1;

        private const string NODE_NAME = "Filter Out Character";
        private const string OUTPUT_NAME = "Filtered";
        private const string CHARACTERS_INPUT_NAME = "Characters";
        private const string CHARACTER_INPUT_NAME = "Filtered out character";

        [SerializeField] private Character _character;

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
            FilterOutCharacterNode node = CreateInstance<FilterOutCharacterNode>();
            // Rect takes x, y, width and height, giving a 200 by 40 node.
            node.rect = new Rect(pos.x, pos.y, 200, 40);

            node.name = NODE_NAME;

            node.CreateInput(CHARACTERS_INPUT_NAME, NodeSideUtilities.Connections.CHARACTER_LIST);
            node.CreateInput(CHARACTER_INPUT_NAME, NodeSideUtilities.Connections.CHARACTER);
            node.CreateOutput(OUTPUT_NAME, NodeSideUtilities.Connections.CHARACTER_LIST);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The copy is offset 20 units right and down from this node and keeps the stored
            // character.
            FilterOutCharacterNode filterOutWithStatusNode = (FilterOutCharacterNode)Create(rect.position + new Vector2(20, 20));
            filterOutWithStatusNode._character = _character;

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

            // A new list is filled, so the incoming list is left untouched.
            List<Character> output_filteredCharacters = new List<Character>();
            List<Character> input_filteredOutCharacters = GetInputValue<List<Character>>(Inputs[CHARACTERS_INPUT_INDEX], canvas);
            
            // The field is passed by reference, so the comparison below uses what the read leaves
            // in it.
            GetInputValue(Inputs[CHARACTER_INPUT_INDEX], ref _character, canvas);

            // Order is kept. Example: [A, B, C] filtered by B gives [A, C]. If B appears twice,
            // both copies go, and a character not in the list leaves the result equal to the
            // input.
            for (int i = 0; i < input_filteredOutCharacters.Count; i++)
            {
                // Equals is called on the chosen character, so matching follows Character's own
                // Equals.
                if (_character.Equals(input_filteredOutCharacters[i]) == false)
                {
                    output_filteredCharacters.Add(input_filteredOutCharacters[i]);
                }
            }

            return CastValue<T>(output_filteredCharacters);
        }
    }
}
