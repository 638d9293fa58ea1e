/*
 * Breaks a character into five outputs for other graph nodes to read: name, surname, captain flag,
 * female flag and icon term. It has no flow ports. Each request goes through GetValue, which
 * rereads the character input and returns the field for the asked-for index. Unlike the other two
 * break-character classes, its attribute passes false as the first flag and lists it under
 * Character Nodes.
 */
using System;
using NodeEditorFramework;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Character Nodes/Break Character Node", new Type[]
    {
        typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction),
        typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(EndGameCanvas), typeof(Goal), typeof(ConditionEvent)
    })]
    public class BreakCharacterNodeV2 : CharacterNode
    {
        public const string ID = "EE_breakCharacterNode";

        private const string INPUT_NAME = "Character";
        private const int INPUT_INDEX = 0;

        // Output indexes follow the Create calls, and GetValue's literal cases 0 to 4 must stay in
        // step with them.
        private const int NAME_OUTPUT_INDEX = 0;
        private const string NAME_OUTPUT_NAME = "Name";

        private const int SURNAME_OUTPUT_INDEX = 1;
        private const string SURNAME_OUTPUT_NAME = "Surname";

        private const int IS_CAPTAIN_OUTPUT_INDEX = 2;
        private const string IS_CAPTAIN_OUTPUT_NAME = "Is Captain";

        private const int SEX_OUTPUT_INDEX = 3;
        private const string IS_FEMALE_NAME = "Is Female";

        private const string NODE_NAME = "Break Character";

        private const string ICON_TERM_NAME = "Icon Term";
        // The icon term comes fifth, at index 4, after the four outputs shared with the older
        // layouts.
        private const int ICON_TERM_OUTPUT_INDEX = 4;

        [SerializeField] private Character _character;

        #region PROPERTIES

        public override string GetID
        {
            get { return ID; }
        }

        #endregion PROPERTIES

        public override Node Create(Vector2 pos)
        {
            var node = CreateInstance<BreakCharacterNodeV2>();
            node.rect = new Rect(pos.x, pos.y, 150, 225);

            node.name = NODE_NAME;

            // The input's connection type is the same "Character" string as its label.
            node.CreateInput(INPUT_NAME, INPUT_NAME);
            node.CreateOutput(NAME_OUTPUT_NAME, NodeSideUtilities.Connections.LOCALIZED_STRING);
            node.CreateOutput(SURNAME_OUTPUT_NAME, NodeSideUtilities.Connections.LOCALIZED_STRING);
            node.CreateOutput(IS_CAPTAIN_OUTPUT_NAME, NodeSideUtilities.Connections.BOOL);
            node.CreateOutput(IS_FEMALE_NAME, NodeSideUtilities.Connections.BOOL);
            // Carried on a localized-string connection, like name and surname.
            node.CreateOutput(ICON_TERM_NAME, NodeSideUtilities.Connections.LOCALIZED_STRING);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The copy sits 20 units right and down of this node with the same stored character.
            var node = (BreakCharacterNodeV2) Create(rect.position + new Vector2(20, 20));

            node._character = _character;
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
            base.OnNodeValidate();
        }

        // Called per requested output, so the character input is read anew each time. Example:
        // output 4 returns StaticData.IconTerm and output 2 the runtime IsCaptain flag. Output 5
        // or higher throws NotExistingOutputException.
        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            GetInputValue(Inputs[INPUT_INDEX], ref _character, canvas);

            switch (output)
            {
                case 0: return CastValue<T>(_character.StaticData.Name);
                case 1: return CastValue<T>(_character.StaticData.Surname);
                case 2: return CastValue<T>(_character.RuntimeData.IsCaptain);
                case 3: return CastValue<T>(_character.StaticData.Female);
                case 4: return CastValue<T>(_character.StaticData.IconTerm);
                default: throw new NotExistingOutputException(GetID, output);
            }
        }
    }
}
