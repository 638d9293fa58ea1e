using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    /// <summary>
    /// Node for survival events that offers up to four action conditions as cards showing their
    /// sprites. Its PlayerDecision output gives the condition the player accepted, as a Get Sprite
    /// Result node reads it once the day has ended.
    /// </summary>
    [Node(
        false,
        "Player Input/Sprite Choice Node",
        new[]{
            typeof(SurvivalEvent)
        })]
    public class SpriteChoiceNode : PlayerDecisionNode
    {
        private const string ID = "EE_SpriteChoiceNode";

        private const string OUTPUT_DECISION_NAME = "PlayerDecision";

        private const string NODE_NAME = "Sprite Choice";

        // Out is created first, so the decision output is at 1.
        private const int OUTPUT_DECISION_INDEX = 1;

        [SerializeField]
        private BaseActionCondition _choice1;
        [SerializeField]
        private BaseActionCondition _choice2;
        [SerializeField]
        private BaseActionCondition _choice3;
        [SerializeField]
        private BaseActionCondition _choice4;

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            SpriteChoiceNode node = CreateInstance<SpriteChoiceNode>();
            node.rect = new Rect(pos.x, pos.y, 250, 160);
            node.name = NODE_NAME;

            node.CreateMutliInput(INPUT_IN_NAME, "Flow");

            node.CreateOutput(OUTPUT_OUT_NAME, "Flow");
            node.CreateOutput(OUTPUT_DECISION_NAME, "PlayerDecision");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            SpriteChoiceNode node = (SpriteChoiceNode)Create(rect.position + new Vector2(20, 20));
            node._choice1 = _choice1;
            node._choice2 = _choice2;
            node._choice3 = _choice3;
            node._choice4 = _choice4;

            return node;
        }

        public override void Execute(NodeCanvas canvas)
        {
            LanterixEventManager.DisplayChoiceContent(_choice1, _choice2, _choice3, _choice4);

            CheckAreAllFlowOutputsConnected();
            Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }

        /// <summary>
        /// ChoosenNumber 0 to 3 is Choice 1 to 4 of a Get Sprite Result node, and -1 its No Choice.
        /// </summary>
        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            if (output != OUTPUT_DECISION_INDEX)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            ChoiceCardController card = EventManager.GetPlayerChoice();
            BaseActionCondition picked = card != null ? card.ActionCondition : null;
            PlayerSpriteDecision decision = new PlayerSpriteDecision { Result = picked };

            return CastValue<T>(SetPlayerChoice(decision, card, picked, _choice1, _choice2, _choice3, _choice4));
        }
    }
}
