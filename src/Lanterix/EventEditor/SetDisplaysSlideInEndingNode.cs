/*
 * Implements a flow node that sets whether characters show an end-of-game slide, for either one
 * character or every character in the game. Execute reads the character, the Bool value and the
 * set-for-all flag from their ports. When the flag is set it writes the value to each character in
 * the manager's in-game list; otherwise it writes only to the given character. It then passes
 * execution on. Unlike the other character nodes here, it is also offered on Goal canvases.
 */
using System;
using UnityEngine;

using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using RG.Lanterix.GoalEditor;

namespace RG.Lanterix.EventEditor
{
    [Node (false, nodeMenuName : "Character Nodes/Set Displays Slide In Ending Node", contextTypes : new System.Type [] 
    {typeof (SurvivalEvent), typeof(Goal), typeof(ReportEvent), typeof (SystemEvent), typeof (NodeFunction), typeof (SystemStatusEvent), typeof (ExpeditionEvent)})]
    public class SetDisplaysSlideInEndingNode : CharacterNode
    {
        public const string ID = "setDisplaysSlideInEndingNode";
        public const string FLOW_INPUT_NAME = "In";
        public const string CHARACTER_INPUT_NAME = "Character";
        public const string VALUE_INPUT_NAME = "Value to set";
        public const string NODE_NAME = "Set Displays Slide";
        public const string FLOW_OUTPUT_NAME = "Out";
        public const string SET_FOR_ALL_INPUT_NAME = "Set for all characters";

        // These indices follow the CreateInput order in Create: In is 0, Character is 1, Value to
        // set is 2 and Set for all characters is 3.
        public const int FLOW_INPUT_INDEX = 0;
        public const int VALUE_INPUT_INDEX = 2;
        public const int SET_FOR_ALL_INPUT_INDEX = 3;

        public const int CHARACTER_INPUT_INDEX = 1;
        public const int FLOW_OUTPUT_INDEX = 0;

        [SerializeField] private bool _valueToSet;
        // When this is true, Execute ignores _character and writes to every in-game character
        // instead.
        [SerializeField] private bool _setForAll;
        [SerializeField] private Character _character;

        public override string GetID => ID;

        public SetDisplaysSlideInEndingNode()
        {
        }

        public override Node Create (Vector2 pos)
        {
            SetDisplaysSlideInEndingNode node = CreateInstance<SetDisplaysSlideInEndingNode> ();

            node.rect = new Rect(pos.x, pos.y, 200, 105);
            node.name = NODE_NAME;

            node.CreateMutliInput(FLOW_INPUT_NAME, "Flow");
            node.CreateInput(CHARACTER_INPUT_NAME, CHARACTER_INPUT_NAME);
            node.CreateInput(VALUE_INPUT_NAME, "Bool");
            node.CreateInput(SET_FOR_ALL_INPUT_NAME, "Bool");
            node.CreateOutput(FLOW_OUTPUT_NAME, "Flow");
            return node;
		}

        public override Node Duplicate(Vector2 pos)
        {
            SetDisplaysSlideInEndingNode node = (SetDisplaysSlideInEndingNode) Create(rect.position + new Vector2(20, 20));

            node._character = _character;
            node._valueToSet = _valueToSet;
            node._setForAll = _setForAll;
            
            return node;
        }

        protected override void NodeEnable()
        {
        }

        protected override void NodeGUI()
        {
        }

        protected override void OnNodeValidate()
        {
            // Validation defers entirely to the base class, and this node adds no checks of its
            // own.
            base.OnNodeValidate();
        }

        public override void Execute(NodeCanvas canvas)
        {
            GetInputValue(Inputs[CHARACTER_INPUT_INDEX], ref _character, canvas);
            GetInputValue(Inputs[VALUE_INPUT_INDEX], ref _valueToSet, canvas);
            GetInputValue(Inputs[SET_FOR_ALL_INPUT_INDEX], ref _setForAll, canvas);

            // The flag decides the target. For example, with three characters in game and the flag
            // set, all three receive the value and the Character input is read but unused. An
            // empty list changes nothing.
            if (_setForAll)
            {
                // The manager's list is fetched again for the count and for every element, so each
                // step reads the current state from the manager.
                for (int i = 0; i < CharacterManager.Instance.GetCharacterList().CharactersInGame.Count; i++)
                {
                    CharacterManager.Instance.GetCharacterList().CharactersInGame[i].RuntimeData.ShowsEndOfGameSlide = _valueToSet;
                }
            }
            else
            {
                // Only this branch needs _character to be non-null, because the set-for-all branch
                // never touches it.
                _character.RuntimeData.ShowsEndOfGameSlide = _valueToSet;
            }
            
            CheckAreAllFlowOutputsConnected();
            
            Outputs[FLOW_OUTPUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling (canvas);
        }
    }
}
