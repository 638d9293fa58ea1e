/*
 * Defines a flow node that unlocks an achievement chosen in the editor through AchievementsSystem
 * when flow reaches it, then hands flow to the node on its only output. It has no data inputs; the
 * achievement is stored on the node and copied by Duplicate.
 */
using NodeEditorFramework;
using RG.Lanterix.Common;
using RG.Lanterix.EventEditor;
using RG.Lanterix.NodeEditor;
using UnityEngine;

namespace RG.Lanterix.GoalEditor {
    [Node(false, "Goal Nodes/Unlock Achievement", new[] {
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent),
        typeof(Goal)})]
    public class UnlockAchievementNode : LanterixNode {
        public const string ID = "GE_UnlockAchievementNode";

        // Set in the editor rather than from an input; Execute reads its IsAchieved flag directly.
        [SerializeField]
        private Achievement _achievement;

        private const int INPUT_FLOW_INDEX = 0;
        private const int OUTPUT_FLOW_INDEX = 0;

        private const string INPUT_FLOW_NAME = "In";
        private const string OUTPUT_FLOW_NAME = "Out";
        private const string NODE_NAME = "Unlock achievement";

        public override string GetID { get { return ID; } }
        
        public override Node Create(Vector2 pos) {
            UnlockAchievementNode node = CreateInstance<UnlockAchievementNode>();
            node.rect = new Rect(pos.x, pos.y, 200, 100);
            node.name = NODE_NAME;
            
            node.CreateMutliInput(INPUT_FLOW_NAME, "Flow");
            
            node.CreateOutput(OUTPUT_FLOW_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(Vector2 pos) {
            UnlockAchievementNode newNode = (UnlockAchievementNode) Create(rect.position + new Vector2(20, 20));
            newNode._achievement = _achievement;

            return newNode;
        }

        protected override void NodeEnable() { }

        protected override void NodeGUI() { }

        protected override void OnNodeValidate() { }

        public override void Execute(NodeCanvas canvas) {
            // The unlock call is made only while the achievement reports that it is not yet
            // achieved.
            if (!_achievement.IsAchieved) {
                AchievementsSystem.UnlockAchievement(_achievement);
            }
            // Flow continues in both cases, whether the achievement was already achieved or was
            // just unlocked.
            Outputs[OUTPUT_FLOW_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
