/*
 * Splits a character into name, surname, captain-flag and female-flag outputs for other graph
 * nodes to read. There are no flow ports. A connected node asks for one output through GetValue,
 * which rereads the character input each time and returns the matching field. The attribute sets
 * its first flag to true and lists the node under a legacy menu path.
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
    [Node(true, "Legacy Nodes/Break Character Node", new Type[]
    {
        typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction),
        typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(EndGameCanvas), typeof(Goal), typeof(ConditionEvent)
    })]
    public class BreakCharacterNode : CharacterNode
    {
        // Differs from the IDs of the two other break-character classes, which share the display
        // name "Break Character".
        public const string ID = "EE_breakCharacterNodeLegacy2";

        private const string INPUT_NAME = "Character";
        private const int INPUT_INDEX = 0;

        // Output indexes follow Create's order. GetValue switches on the literal numbers 0 to 3,
        // which must stay in step with these constants.
        private const int NAME_OUTPUT_INDEX = 0;
        private const string NAME_OUTPUT_NAME = "Name";
        private const int SURNAME_OUTPUT_INDEX = 1;
        private const string SURNAME_OUTPUT_NAME = "Surname";
        private const int IS_CAPTAIN_OUTPUT_INDEX = 2;
        private const string IS_CAPTAIN_OUTPUT_NAME = "Is Captain";
        private const int SEX_OUTPUT_INDEX = 3;
        private const string IS_FEMALE_NAME = "Is Female";
        private const string NODE_NAME = "Break Character";

        [SerializeField] private Character _character;

        #region PROPERTIES

        public override string GetID
        {
            get { return ID; }
        }

        #endregion PROPERTIES

        public override Node Create(Vector2 pos)
        {
            var node = CreateInstance<BreakCharacterNode>();
            node.rect = new Rect(pos.x, pos.y, 150, 225);

            node.name = NODE_NAME;

            // The input's connection type is the same "Character" string as its label, not a
            // NodeSideUtilities constant.
            node.CreateInput(INPUT_NAME, INPUT_NAME);
            node.CreateOutput(NAME_OUTPUT_NAME, NodeSideUtilities.Connections.LOCALIZED_STRING);
            node.CreateOutput(SURNAME_OUTPUT_NAME, NodeSideUtilities.Connections.LOCALIZED_STRING);
            node.CreateOutput(IS_CAPTAIN_OUTPUT_NAME, NodeSideUtilities.Connections.BOOL);
            node.CreateOutput(IS_FEMALE_NAME, NodeSideUtilities.Connections.BOOL);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The copy is placed 20 units right and down of this node's position and keeps the
            // stored character.
            var node = (BreakCharacterNode) Create(rect.position + new Vector2(20, 20));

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

        // Called once per requested output, so the input is read again for each one. Example:
        // output 3 returns StaticData.Female cast to T, and output 2 returns the runtime IsCaptain
        // flag. Output 4 or higher throws NotExistingOutputException.
        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            GetInputValue(Inputs[INPUT_INDEX], ref _character, canvas);

            switch (output)
            {
                case 0: return CastValue<T>(_character.StaticData.Name);
                case 1: return CastValue<T>(_character.StaticData.Surname);
                case 2: return CastValue<T>(_character.RuntimeData.IsCaptain);
                case 3: return CastValue<T>(_character.StaticData.Female);
                default: throw new NotExistingOutputException(GetID, output);
            }
        }
    }
}
