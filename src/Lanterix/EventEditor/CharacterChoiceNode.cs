/*
 * Offers up to four characters as choice cards in a survival event and later reports which one the
 * player picked. Execute reads each character from its input into its field, has
 * LanterixEventManager show the four, then runs the node after Out. GetValue is asked separately,
 * only for the decision output. It builds a PlayerCharacterDecision from the card EventManager
 * returns and passes it to SetPlayerChoice with the four fields Execute filled.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    /// <summary>
    /// Node for survival events that offers up to four characters as cards. Its PlayerDecision
    /// output gives the character the player accepted, as a Get Character Result node or a Get
    /// Character Result List node reads it once the day has ended.
    /// </summary>
    [Node(
        false,
        "Player Input/Character Choice Node",
        new[]{
            typeof(SurvivalEvent)
        })]
    public class CharacterChoiceNode : PlayerDecisionNode
    {
        private const string ID = "EE_CharacterChoiceNode";

        private const string INPUT_CHARACTER_1_NAME = "Character 1";
        private const string INPUT_CHARACTER_2_NAME = "Character 2";
        private const string INPUT_CHARACTER_3_NAME = "Character 3";
        private const string INPUT_CHARACTER_4_NAME = "Character 4";
        private const string OUTPUT_DECISION_NAME = "PlayerDecision";

        private const string NODE_NAME = "Character Choice";

        // The character inputs follow the flow input at 0.
        private const int INPUT_CHARACTER_1_INDEX = 1;
        private const int INPUT_CHARACTER_2_INDEX = 2;
        private const int INPUT_CHARACTER_3_INDEX = 3;
        private const int INPUT_CHARACTER_4_INDEX = 4;
        // Out is created before PlayerDecision in Create, so the decision output sits at 1;
        // swapping those two calls would make GetValue reject the decision output.
        private const int OUTPUT_DECISION_INDEX = 1;

        // Each field is used when its input is not connected, and keeps the offered character
        // until the decision is read.
        [SerializeField]
        private Character _character1;
        [SerializeField]
        private Character _character2;
        [SerializeField]
        private Character _character3;
        [SerializeField]
        private Character _character4;

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            CharacterChoiceNode node = CreateInstance<CharacterChoiceNode>();
            node.rect = new Rect(pos.x, pos.y, 200, 140);
            node.name = NODE_NAME;

            // The order of these calls sets the knob indices: flow at 0, then Character 1 to 4 at
            // 1 to 4, matching the index constants Execute uses.
            node.CreateMutliInput(INPUT_IN_NAME, "Flow");
            node.CreateInput(INPUT_CHARACTER_1_NAME, "Character");
            node.CreateInput(INPUT_CHARACTER_2_NAME, "Character");
            node.CreateInput(INPUT_CHARACTER_3_NAME, "Character");
            node.CreateInput(INPUT_CHARACTER_4_NAME, "Character");

            node.CreateOutput(OUTPUT_OUT_NAME, "Flow");
            node.CreateOutput(OUTPUT_DECISION_NAME, "PlayerDecision");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The pos argument is not used; the copy sits 20 pixels right of and below this node,
            // so a node at (100, 50) gives one at (120, 70).
            CharacterChoiceNode node = (CharacterChoiceNode)Create(rect.position + new Vector2(20, 20));
            node._character1 = _character1;
            node._character2 = _character2;
            node._character3 = _character3;
            node._character4 = _character4;

            return node;
        }

        public override void Execute(NodeCanvas canvas)
        {
            // GetInputValue takes the field by ref, so a value read through a connected input is
            // stored in the field and kept for GetValue.
            GetInputValue(Inputs[INPUT_CHARACTER_1_INDEX], ref _character1, canvas);
            GetInputValue(Inputs[INPUT_CHARACTER_2_INDEX], ref _character2, canvas);
            GetInputValue(Inputs[INPUT_CHARACTER_3_INDEX], ref _character3, canvas);
            GetInputValue(Inputs[INPUT_CHARACTER_4_INDEX], ref _character4, canvas);

            LanterixEventManager.DisplayChoiceContent(_character1, _character2, _character3, _character4);

            CheckAreAllFlowOutputsConnected();
            // The next node runs inside this call, so the rest of the flow runs before Execute
            // returns.
            Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // Only the decision output carries a value; any other index, including Out, throws.
            if (output != OUTPUT_DECISION_INDEX)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            ChoiceCardController card = EventManager.GetPlayerChoice();
            // With no card chosen, both picked and the decision's Result are null.
            Character picked = card != null ? card.Character : null;
            PlayerCharacterDecision decision = new PlayerCharacterDecision { Result = picked };

            // SetPlayerChoice gets the pick together with the four offered characters, and its
            // result is cast to the type the reading node asks for.
            return CastValue<T>(SetPlayerChoice(decision, card, picked, _character1, _character2, _character3, _character4));
        }
    }
}
