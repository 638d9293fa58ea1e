using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    /// <summary>
    /// Node for survival events that offers the Yes and No cards. Its PlayerDecision output gives
    /// the answer the player accepted, as a Get Yes-No Result node reads it once the day has ended.
    /// </summary>
    [Node(
        false,
        "Player Input/Yes-No Choice Node",
        new[]{
            typeof(SurvivalEvent)
        })]
    public class YesNoChoiceNode : PlayerDecisionNode
    {
        private const string ID = "EE_YesNoChoiceNode";

        private const string OUTPUT_DECISION_NAME = "PlayerDecision";

        private const string NODE_NAME = "Yes/No Choice";

        // Out is created first, so the decision output is at 1.
        private const int OUTPUT_DECISION_INDEX = 1;

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            YesNoChoiceNode node = CreateInstance<YesNoChoiceNode>();
            node.rect = new Rect(pos.x, pos.y, 200, 80);
            node.name = NODE_NAME;

            node.CreateMutliInput(INPUT_IN_NAME, "Flow");

            node.CreateOutput(OUTPUT_OUT_NAME, "Flow");
            node.CreateOutput(OUTPUT_DECISION_NAME, "PlayerDecision");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            return Create(rect.position + new Vector2(20, 20));
        }

        public override void Execute(NodeCanvas canvas)
        {
            LanterixEventManager.DisplayChoiceContent();

            CheckAreAllFlowOutputsConnected();
            Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            if (output != OUTPUT_DECISION_INDEX)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            // Yes is number 0 and No number 1.
            ChoiceCardController card = EventManager.GetPlayerChoice();
            EPlayerChoice picked = card != null ? card.GetChoiceType() : EPlayerChoice.NO_CHOICE;
            PlayerYesNoDecision decision = new PlayerYesNoDecision { Result = picked == EPlayerChoice.YES };

            return CastValue<T>(SetPlayerChoice(decision, card, picked, EPlayerChoice.YES, EPlayerChoice.NO));
        }
    }
}
