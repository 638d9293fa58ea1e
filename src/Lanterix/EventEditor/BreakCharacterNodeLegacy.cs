/*
 * Breaks a character into three outputs, name, surname and captain flag, for other nodes in a
 * graph to read. Create builds one character input and the outputs in the order GetValue's cases
 * expect. Duplicate copies the stored character. GetValue rereads the input on each request before
 * returning the chosen field.
 */
using System;
using NodeEditorFramework;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    /// <summary>
    /// This is the oldest layout, with three outputs and no sex output. Its ID differs from
    /// BreakCharacterNodeV2's, so a lookup by ID tells the two apart.
    /// </summary>
    [Node(true, "Legacy/Break Character Node", new Type[]
    {
        typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction),
        typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(EndGameCanvas)
    })]
    public class BreakCharacterNodeLegacy : CharacterNode
    {
        public const string ID = "EE_breakCharacterNodeLegacy";

        private const string INPUT_NAME = "Character";
        private const int INPUT_INDEX = 0;

        // Output indexes follow Create's order and match the literal cases 0 to 2 in GetValue.
        private const int NAME_OUTPUT_INDEX = 0;
        private const string NAME_OUTPUT_NAME = "Name";
        private const int SURNAME_OUTPUT_INDEX = 1;
        private const string SURNAME_OUTPUT_NAME = "Surname";
        private const int IS_CAPTAIN_OUTPUT_INDEX = 2;
        private const string IS_CAPTAIN_OUTPUT_NAME = "Is Captain";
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
            var node = CreateInstance<BreakCharacterNodeLegacy>();
            // Rect takes x, y, width and height, giving a 150 by 225 node.
            node.rect = new Rect(pos.x, pos.y, 150, 225);

            node.name = NODE_NAME;

            // The connection type is given as the same "Character" string used as the label.
            node.CreateInput(INPUT_NAME, INPUT_NAME);
            node.CreateOutput(NAME_OUTPUT_NAME, NodeSideUtilities.Connections.LOCALIZED_STRING);
            node.CreateOutput(SURNAME_OUTPUT_NAME, NodeSideUtilities.Connections.LOCALIZED_STRING);
            node.CreateOutput(IS_CAPTAIN_OUTPUT_NAME, NodeSideUtilities.Connections.BOOL);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The copy is offset 20 units right and down from this node and keeps the stored
            // character.
            var node = (BreakCharacterNodeLegacy) Create(rect.position + new Vector2(20, 20));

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

        // The character input is reread on every call. Example: output 1 returns
        // StaticData.Surname. Output 3, which exists only on the four- and five-output layouts,
        // throws NotExistingOutputException here.
        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // The field is passed by reference, so the switch reads from whatever character the
            // input read leaves there.
            GetInputValue(Inputs[INPUT_INDEX], ref _character, canvas);

            switch (output)
            {
                case 0: return CastValue<T>(_character.StaticData.Name);
                case 1: return CastValue<T>(_character.StaticData.Surname);
                case 2: return CastValue<T>(_character.RuntimeData.IsCaptain);
                default: throw new NotExistingOutputException(GetID, output);
            }
        }
    }
}
