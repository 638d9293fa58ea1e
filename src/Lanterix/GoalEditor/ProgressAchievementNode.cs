/*
 * Defines a flow node that reports progress on an achievement chosen in the editor. Execute reads
 * an int progress from its input and, unless the achievement is already achieved, passes it with
 * the stored maximum to AchievementsSystem, then always continues to the next node. The knobs are
 * created as flow in (0), progress in (1) and flow out (0).
 */
using System;
using NodeEditorFramework;
using RG.Lanterix.Common;
using RG.Lanterix.EventEditor;
using RG.Lanterix.NodeEditor;
using UnityEngine;

namespace RG.Lanterix.GoalEditor {
    [Node(false, "Goal Nodes/Progress Achievement", new[] {
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent),
        typeof(Goal)})]
    public class ProgressAchievementNode : LanterixNode {
        public const string ID = "GE_ProgressAchievementNode";

        [SerializeField]
        private Achievement _achievement;

        // This editor-set maximum is handed to ProgressAchievement together with each progress
        // value; this node does not check progress against it.
        [SerializeField]
        private int _maxValue;

        private const int INPUT_FLOW_INDEX = 0;
        private const int PROGRESS_INPUT = 1;
        private const int OUTPUT_FLOW_INDEX = 0;

        private const string INPUT_FLOW_NAME = "In";
        private const string OUTPUT_FLOW_NAME = "Out";
        private const string INPUT_PROGRESS_NAME = "Progress";
        private const string NODE_NAME = "Progress achievement";

        public override string GetID {
            get { return ID; }
        }
        
        public override Node Create(Vector2 pos) {
            ProgressAchievementNode node = CreateInstance<ProgressAchievementNode>();
            node.rect = new Rect(pos.x, pos.y, 200, 100);
            node.name = NODE_NAME;
            
            node.CreateMutliInput(INPUT_FLOW_NAME, "Flow");
            node.CreateInput(INPUT_PROGRESS_NAME, "Int");
            
            node.CreateOutput(OUTPUT_FLOW_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(Vector2 pos) {
            // _achievement and _maxValue are copied to the duplicate.
            ProgressAchievementNode node = (ProgressAchievementNode)Create(rect.position + new Vector2(20, 20));
            node._achievement = _achievement;
            node._maxValue = _maxValue;
            return node;
        }

        protected override void NodeEnable() { }

        protected override void NodeGUI() { }

        protected override void OnNodeValidate() { }

        public override void Execute(NodeCanvas canvas) {
            // Progress is read before the achieved check, so the input is evaluated even when no
            // progress call follows.
            int progress = GetInputValue<int>(Inputs[PROGRESS_INPUT], canvas);
            // An achievement that is already achieved is skipped; for example, reporting 7 against
            // a maximum of 10 after the unlock makes no call.
            if (!_achievement.IsAchieved) {
                AchievementsSystem.ProgressAchievement(_achievement, progress, _maxValue);
            }
            // Flow continues whether or not progress was reported.
            Outputs[OUTPUT_FLOW_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
