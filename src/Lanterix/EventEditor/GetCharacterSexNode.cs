/*
 * Answers whether a given character is female, as a Bool output. The character arrives through the
 * single "Character" input. GetValue passes the serialized _character field by ref to
 * GetInputValue, then reads the Female flag from that character's static data. Duplicate copies
 * the field so a copy starts with the same stored character.
 */
using System;
using UnityEngine;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Character Nodes/Get Character Sex Node", new System.Type[]
    {
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(ExpeditionEvent),
        typeof(RG.Lanterix.EndGameEditor.EndGameCanvas)
    })]

    public class GetCharacterSexNode : CharacterNode
    {
        private const string NODE_NAME = "Get Character Sex";
        private const string IS_FEMALE = "Is Female";
        private const string CHOSEN_CHARACTER = "Chosen Character";

        private const int OUTPUT_GET_CHARACTER_SEX_INDEX = 0;

        private const int INPUT_CHARACTER_INDEX = 0;

        // Passed by ref to GetInputValue on each evaluation, so it can be overwritten by whatever
        // the input supplies.
        [SerializeField]
        private Character _character;

        public const string ID = "EE_getCharacterSexNode";
        public override string GetID { get { return ID; } }

        public override Node Create(Vector2 pos)
        {
            GetCharacterSexNode node = CreateInstance<GetCharacterSexNode>();
            node.rect = new Rect(pos.x, pos.y, 200, 105);
            node.name = NODE_NAME;

            // Created as input 0 to match INPUT_CHARACTER_INDEX; the single output below becomes
            // index 0, matching OUTPUT_GET_CHARACTER_SEX_INDEX.
            node.CreateInput(CHOSEN_CHARACTER, "Character");
            node.CreateOutput(IS_FEMALE, "Bool");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            GetCharacterSexNode node = (GetCharacterSexNode)Create(rect.position + new Vector2(20, 20));
            node._character = this._character;

            return node;
        }

        protected override void NodeEnable()
        { }

        protected override void NodeGUI()
        { }

        protected override void OnNodeValidate()
        {
            base.OnNodeValidate();
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            if (output != OUTPUT_GET_CHARACTER_SEX_INDEX)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            // Must run before the read below so _character holds the character from the input for
            // this evaluation.
            GetInputValue<Character>(Inputs[INPUT_CHARACTER_INDEX], ref _character, canvas);

            // Reads StaticData rather than RuntimeData, so the answer comes from the character's
            // fixed definition.
            return CastValue<T>(_character.StaticData.Female);
        }
    }
}
