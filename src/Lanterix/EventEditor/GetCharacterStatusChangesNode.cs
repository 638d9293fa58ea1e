/*
 * Produces the list of statuses a character has gained, or has lost, as a list connection. Three
 * inputs, the character plus Gained and Lost flags, are read by ref into serialized fields at the
 * start of GetValue. The two flags then decide which of the character's runtime lists is returned.
 * With the default flags, gained true and lost false, an unconnected node returns gains. Duplicate
 * copies all three fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Character Nodes/Get Status Changes Node", new Type[]
    {
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent),
        typeof(RG.Lanterix.EndGameEditor.EndGameCanvas),
        typeof(RG.Lanterix.GoalEditor.Goal)
    })]
    public class GetCharacterStatusChangesNode : CharacterNode
    {
        public const string Id = "PE_getCharacterStatusChangesNode";
        private const int CHARACTER_INPUT_INDEX = 0;
        private const string CHARACTER_INPUT_NAME = "Character";
        private const int GAINED_INPUT_INDEX = 1;
        private const string GAINED_INPUT_NAME = "Gained";
        private const int LOST_INPUT_INDEX = 2;
        private const string LOST_INPUT_NAME = "Lost";
        private const int STATUSES_OUTPUT_INDEX = 0;
        private const string STATUSES_OUTPUT_NAME = "Statuses";
        private const string NODE_NAME = "Get Status Change";

        // Filled from input 0 on each evaluation; its RuntimeData supplies both status lists.
        [SerializeField]
        private Character _character;
        // _gained starts true and _lost false, so the gained list is the default choice.
        [SerializeField]
        private bool _gained = true, _lost;

        public override string GetID => Id;

        public override Node Create(Vector2 pos)
        {
            GetCharacterStatusChangesNode node = CreateInstance<GetCharacterStatusChangesNode>();
            node.rect = new Rect(pos.x, pos.y, 200, 40);
            node.name = NODE_NAME;
            // The character input uses the same string as its name and its connection type.
            node.CreateInput(CHARACTER_INPUT_NAME, CHARACTER_INPUT_NAME);
            node.CreateInput(GAINED_INPUT_NAME, "Bool");
            node.CreateInput(LOST_INPUT_NAME, "Bool");
            node.CreateOutput(STATUSES_OUTPUT_NAME, ListConnection.ID);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            GetCharacterStatusChangesNode node = (GetCharacterStatusChangesNode)Create(rect.position + new Vector2(20, 20));
            node._character = _character;
            node._gained = _gained;
            node._lost = _lost;

            return node;
        }

        protected override void OnNodeValidate()
        { }

        protected override void NodeEnable()
        { }
        protected override void NodeGUI()
        { }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            if (output != STATUSES_OUTPUT_INDEX)
                throw new NodeOutputNotFoundException(output, Id);

            // All three reads must happen before the branch below, since it tests the fields they
            // fill.
            GetInputValue(Inputs[CHARACTER_INPUT_INDEX], ref _character, canvas);
            GetInputValue(Inputs[GAINED_INPUT_INDEX], ref _gained, canvas);
            GetInputValue(Inputs[LOST_INPUT_INDEX], ref _lost, canvas);

            List<CharacterStatus> result;

            // Gained wins whenever it is true, and is also chosen when neither flag is set; the
            // lost list comes back only for gained false and lost true. Example: gained false,
            // lost false gives the gained list; gained true, lost true also gives the gained list.
            if (_gained || !_lost)
                result = _character.RuntimeData.GetStatusesGained();
            else
                result = _character.RuntimeData.GetStatusesLost();

            return CastValue<T>(result);
        }
    }
}
