using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    /// <summary>
    /// Node for survival events that offers up to four attributes of a character as cards, or of
    /// the whole crew when no character is given. Its PlayerDecision output gives the attribute the
    /// player accepted, as a Get Attribute Result node reads it once the day has ended.
    /// </summary>
    [Node(
        false,
        "Player Input/Attribute Choice Node",
        new[]{
            typeof(SurvivalEvent)
        })]
    public class AttributeChoiceNode : PlayerDecisionNode
    {
        private const string ID = "EE_AttributeChoiceNode";

        private const string INPUT_CHARACTER_NAME = "Character";
        private const string INPUT_ATTRIBUTE_1_NAME = "Attribute 1";
        private const string INPUT_ATTRIBUTE_2_NAME = "Attribute 2";
        private const string INPUT_ATTRIBUTE_3_NAME = "Attribute 3";
        private const string INPUT_ATTRIBUTE_4_NAME = "Attribute 4";
        private const string OUTPUT_DECISION_NAME = "PlayerDecision";

        private const string NODE_NAME = "Attribute Choice";

        // The character input follows the flow input at 0, then the four attributes.
        private const int INPUT_CHARACTER_INDEX = 1;
        private const int INPUT_ATTRIBUTE_1_INDEX = 2;
        private const int INPUT_ATTRIBUTE_2_INDEX = 3;
        private const int INPUT_ATTRIBUTE_3_INDEX = 4;
        private const int INPUT_ATTRIBUTE_4_INDEX = 5;
        private const int OUTPUT_DECISION_INDEX = 1;

        // Each field is used when its input is not connected, and keeps the offered attribute
        // until the decision is read.
        [SerializeField]
        private Character _character;
        [SerializeField]
        private CharacterAttribute _attribute1;
        [SerializeField]
        private CharacterAttribute _attribute2;
        [SerializeField]
        private CharacterAttribute _attribute3;
        [SerializeField]
        private CharacterAttribute _attribute4;

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            AttributeChoiceNode node = CreateInstance<AttributeChoiceNode>();
            node.rect = new Rect(pos.x, pos.y, 200, 160);
            node.name = NODE_NAME;

            node.CreateMutliInput(INPUT_IN_NAME, "Flow");
            node.CreateInput(INPUT_CHARACTER_NAME, "Character");
            node.CreateInput(INPUT_ATTRIBUTE_1_NAME, "Attributes");
            node.CreateInput(INPUT_ATTRIBUTE_2_NAME, "Attributes");
            node.CreateInput(INPUT_ATTRIBUTE_3_NAME, "Attributes");
            node.CreateInput(INPUT_ATTRIBUTE_4_NAME, "Attributes");

            node.CreateOutput(OUTPUT_OUT_NAME, "Flow");
            node.CreateOutput(OUTPUT_DECISION_NAME, "PlayerDecision");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            AttributeChoiceNode node = (AttributeChoiceNode)Create(rect.position + new Vector2(20, 20));
            node._character = _character;
            node._attribute1 = _attribute1;
            node._attribute2 = _attribute2;
            node._attribute3 = _attribute3;
            node._attribute4 = _attribute4;

            return node;
        }

        public override void Execute(NodeCanvas canvas)
        {
            GetInputValue(Inputs[INPUT_CHARACTER_INDEX], ref _character, canvas);
            GetInputValue(Inputs[INPUT_ATTRIBUTE_1_INDEX], ref _attribute1, canvas);
            GetInputValue(Inputs[INPUT_ATTRIBUTE_2_INDEX], ref _attribute2, canvas);
            GetInputValue(Inputs[INPUT_ATTRIBUTE_3_INDEX], ref _attribute3, canvas);
            GetInputValue(Inputs[INPUT_ATTRIBUTE_4_INDEX], ref _attribute4, canvas);

            LanterixEventManager.DisplayChoiceContent(_character, _attribute1, _attribute2, _attribute3, _attribute4);

            CheckAreAllFlowOutputsConnected();
            Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            if (output != OUTPUT_DECISION_INDEX)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            // A card without a character showed the crew's value, so the test is a team test.
            ChoiceCardController card = EventManager.GetPlayerChoice();
            CharacterAttribute picked = card != null ? card.GetAttributeValue() : null;
            Character character = card != null ? card.Character : null;
            PlayerAttributeDecision decision = new PlayerAttributeDecision { Result = picked, Character = character, IsTeam = character == null };

            return CastValue<T>(SetPlayerChoice(decision, card, picked, _attribute1, _attribute2, _attribute3, _attribute4));
        }
    }
}
