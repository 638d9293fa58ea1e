/*
 * Implements a player-input node that branches event flow on a yes/no answer. Execute reads a
 * PlayerDecision from the "Result" input and requires it to be a PlayerYesNoDecision. It copies
 * the answer into the parent SurvivalEvent's success flag, runs either the "Yes" or the "No" flow
 * output, and then logs the answer to StatsManager. The stored decision also backs the "Choice"
 * bool output, which other nodes read through GetValue.
 */
using RG.Lanterix.Common;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using NodeEditorFramework;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(
        false,
        "Player Input/Get Yes-No Result Node",
        new[]{
            typeof(SurvivalEvent)
        })]
    public class GetYesNoResultNode : PlayerDecisionNode
    {
        private const string ID = "EE_GetYesNoResultNode";

        private const string INPUT_RESULT_NAME = "Result";

        private const string OUTPUT_YES_NAME = "Yes";
        private const string OUTPUT_NO_NAME = "No";
        private const string OUTPUT_CHOICE_NAME = "Choice";

        private const string NODE_NAME = "Get Yes/No Result";

        //Input indexes
        private const int INPUT_RESULT_INDEX = 1;

        //Output indexes
        private const int OUTPUT_YES_INDEX = 0;
        private const int OUTPUT_NO_INDEX = 1;
        private const int OUTPUT_CHOICE_INDEX = 2;

        // Holds the decision from the most recent Execute. GetValue reads this field rather than
        // the input, so Choice only has a meaningful value after Execute has run.
        [SerializeField]
        private PlayerDecision _currentDecision;

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            GetYesNoResultNode node = CreateInstance<GetYesNoResultNode>();
            node.rect = new Rect(pos.x, pos.y, 200, 160);
            node.name = NODE_NAME;

            // The inherited flow input is created first, so Result lands at input index 1. The
            // outputs Yes, No and Choice land at 0, 1 and 2.
            node.CreateMutliInput(INPUT_IN_NAME, "Flow");
            node.CreateInput(INPUT_RESULT_NAME, "PlayerDecision");

            node.CreateOutput(OUTPUT_YES_NAME, "Flow");
            node.CreateOutput(OUTPUT_NO_NAME, "Flow");
            node.CreateOutput(OUTPUT_CHOICE_NAME, "Bool");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // No settings are copied, because the decision is only set at run time. The copy is
            // offset 20,20 from this node and pos is unused.
            return Create(rect.position + new Vector2(20, 20));
        }

        protected override void OnNodeValidate()
        {
            base.OnNodeValidate();

            // Without the Result input there is no decision to branch on, so an unconnected input
            // is reported as an error during validation.
            if (!Inputs[INPUT_RESULT_INDEX].isConnected)
            {
                LogMessage($"Result input is not connected: {GetID}", EMessageType.ERROR);
            }
        }

        public override void Execute(NodeCanvas canvas)
        {
            GetInputValue(Inputs[INPUT_RESULT_INDEX], ref _currentDecision, canvas);

            // Any other PlayerDecision subtype is rejected with WrongDecisionTypeException, which
            // names both the expected type and the actual type.
            if (!(_currentDecision is PlayerYesNoDecision))
            {
                throw new WrongDecisionTypeException(typeof(PlayerYesNoDecision), _currentDecision.GetType());
            }

            PlayerYesNoDecision yesNoDecision = (PlayerYesNoDecision)_currentDecision;

            // Only SurvivalEvent parents record success. For example, a Result of true sets
            // WasEventSuccessful to true, while other event types skip the flag.
            if(ParentEvent is SurvivalEvent)
            {
                ((SurvivalEvent)ParentEvent).WasEventSuccessful = yesNoDecision.Result;
            }

            CheckAreAllFlowOutputsConnected();

            YesNoDecisionStatsEntry yesNoDecisionStatsEntry = new YesNoDecisionStatsEntry();
            yesNoDecisionStatsEntry.YesDecision = yesNoDecision.Result;

            if (yesNoDecision.Result)
            {
                Outputs[OUTPUT_YES_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
            }
            else
            {
                Outputs[OUTPUT_NO_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
            }

            // The stats entry is submitted only after the call to the chosen branch returns.
            RG.Lanterix.Common.StatsManager.Instance.AddYesNoDecisionStatsEntry(yesNoDecisionStatsEntry);
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            if (output != OUTPUT_CHOICE_INDEX)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            if (!(_currentDecision is PlayerYesNoDecision))
            {
                throw new WrongDecisionTypeException(typeof(PlayerYesNoDecision), _currentDecision.GetType());
            }

            // Reuses the decision stored by Execute instead of rereading the Result input.
            bool decision = ((PlayerYesNoDecision)_currentDecision).Result;

            return CastValue<T>(decision);
        }
    }
}
