/*
 * Defines a value-only node that reports whether a goal has failed. GetValue re-reads the goal
 * from the single goal input on each request and returns the goal manager's failure check through
 * the Bool output.
 */
using NodeEditorFramework;
using RG.Lanterix.Common;
using RG.Lanterix.EventEditor;
using RG.Lanterix.NodeEditor;
using UnityEngine;

namespace RG.Lanterix.GoalEditor {
    [Node(false, "Goal Nodes/Is Goal Failed", new[] {
        typeof(SurvivalEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent),
        typeof(ReportEvent),
        typeof(Goal),
        typeof(ConditionEvent)
    })]
    
    public class IsGoalFailedNode : GoalNode {
        public const string ID = "GE_IsGoalFailedNode";

        private const string GOAL_INTPUT_NAME = "Goal";
        
        private const string IS_FAILED_OUTPUT_NAME = "Is Failed";

        // There are no flow knobs, so both the goal input and the Bool output sit at index 0.
        private const int GOAL_INPUT_INDEX = 0;
        private const int IS_FAILED_OUTPUT_INDEX = 0;

        private const string NODE_NAME = "Is Goal Failed";

        [SerializeField]
        private Goal _goal;
        
        public override string GetID {
            get { return ID; }
        }
        
        public override Node Create(Vector2 pos) {
            IsGoalFailedNode node = CreateInstance<IsGoalFailedNode>();
            node.name = NODE_NAME;
            
            node.rect = new Rect(pos.x, pos.y, 160, 100);
            node.CreateMutliInput(GOAL_INTPUT_NAME, "CNE_Goal");
            node.CreateOutput(IS_FAILED_OUTPUT_NAME, "Bool");

            return node;
        }

        public override Node Duplicate(Vector2 pos) {
            IsGoalFailedNode newNode = (IsGoalFailedNode) Create(rect.position + new Vector2(20, 20));
            newNode._goal = _goal;
            
            return newNode;
        }

        protected override void NodeEnable() { }

        protected override void OnNodeValidate() { }

        protected override void NodeGUI() { }

        public override T GetValue<T>(int output, NodeCanvas canvas) {
            // Any index other than 0 throws, and the exception reports the index that was
            // requested.
            if (output != IS_FAILED_OUTPUT_INDEX) {
                throw new NotExistingOutputException(GetID, output);
            }
            GetInputValue(Inputs[GOAL_INPUT_INDEX], ref _goal, canvas);
            // The goal field is refreshed by reference from the input on every call, so a
            // consuming node always gets the check for whatever goal is currently connected.
            return CastValue<T>(GoalManager.Instance.IsGoalFailed(_goal));
        }
    }
}
