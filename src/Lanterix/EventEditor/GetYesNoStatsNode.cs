/*
 * Counts the yes or the no decisions recorded in StatsManager's YesNoDecisionStatsEntries and
 * exposes that count on an Int output. A Bool input picks which side is counted. GetValue passes
 * that input to GetInputValue by reference into the serialized _decision field, so the field holds
 * the choice used for the count. Create adds exactly one input and one output, and GetValue's
 * index constants rely on that.
 */
using System.Collections.Generic;
using NodeEditorFramework;
using RG.Lanterix.Common;
using RG.Lanterix.NodeEditor;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    /// <summary>
    /// Registers the node under this menu path for the canvas types listed after it.
    /// </summary>
    [NodeAttribute(false, "Stats Nodes/Get Yes No Stats Node", typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(GoalEditor.Goal), typeof(ConditionEvent), typeof(ReportEvent))]
    public class GetYesNoStatsNode : GoalEditor.GoalNode
    {
        /// <summary>
        /// Public so other code can refer to this node type; GetID returns it.
        /// </summary>
        public const string ID = "GE_GetYesNoStatsNode";

        private const string NODE_NAME = "Get Yes/No Stats";

        private const string OUTPUT_RESULT_NAME = "Result";
        private const string INPUT_YES_NO_DECISION_NAME = "Yes/No";

        /// <summary>
        /// Index 0 is the only output socket that Create adds.
        /// </summary>
        private const int OUTPUT_RESULT_INDEX = 0;

        /// <summary>
        /// Index 0 is the Bool socket, the only input that Create adds.
        /// </summary>
        private const int INPUT_DECISION_INDEX = 0;

        /// <summary>
        /// Defaults to true, so yes answers are counted unless the input writes false here.
        /// </summary>
        [SerializeField]
        private bool _decision = true;

        public override string GetID
        {
            get
            {
                return ID;
            }
        }

        public override Node Create(Vector2 pos)
        {
            GetYesNoStatsNode node = ScriptableObject.CreateInstance<GetYesNoStatsNode>();

            node.name = NODE_NAME;
            // The node is 200 by 100 and is placed at the given position.
            node.rect = new Rect(pos.x, pos.y, 200, 100);

            node.CreateInput(INPUT_YES_NO_DECISION_NAME, "Bool");
            node.CreateOutput(OUTPUT_RESULT_NAME, "Int");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The pos argument is not used; the copy is placed 20 units right of and below this
            // node's rect, and only _decision carries over.
            GetYesNoStatsNode node = (GetYesNoStatsNode)Create(this.rect.position + new Vector2(20, 20));

            node._decision = _decision;

            return node;
        }

        protected override void NodeEnable()
        {
        }

        protected override void NodeGUI()
        {

        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            if(output != OUTPUT_RESULT_INDEX)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            // This runs on every evaluation, so a connected input can change the serialized
            // _decision each time the node is read.
            GetInputValue<bool>(Inputs[INPUT_DECISION_INDEX], ref _decision, canvas);

            List<YesNoDecisionStatsEntry> entries = StatsManager.Instance.YesNoDecisionStatsEntries;

            int _yesCount = 0;

            // Counts the entries whose YesDecision is set; the no count is derived from this later
            // rather than counted again.
            for (int i = 0; i < entries.Count; ++i)
            {
                if (entries[i].YesDecision) _yesCount++;
            }

            if(_decision)
            {
                return CastValue<T>(_yesCount);
            }

            // For example, with 5 entries of which 3 are yes, false returns 5 - 3 = 2. An empty
            // list gives 0 for either choice.
            return CastValue<T>(entries.Count - _yesCount);
        }
    }
}
