/*
 * Defines a value node with no flow knobs that answers whether a goal is achieved. GetValue reads
 * the goal from its single goal input and returns the goal manager's answer through its one Bool
 * output. The goal is read again on every call, so the result reflects the goal state at the
 * moment a consuming node asks.
 */
using NodeEditorFramework;
using RG.Lanterix.Common;
using RG.Lanterix.EventEditor;
using RG.Lanterix.NodeEditor;
using UnityEngine;


namespace RG.Lanterix.GoalEditor {
    [Node(false, "Goal Nodes/Is Goal Achieved", new[] {
        typeof(SurvivalEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent),
        typeof(ReportEvent),
        typeof(Goal),
        typeof(ConditionEvent)
    })]
    
    public class IsGoalAchievedNode : GoalNode {
        public const string ID = "GE_IsGoalAchievedNode";
        
        private const string GOAL_INTPUT_NAME = "Goal";
        
        private const string IS_ACHIEVED_OUTPUT_NAME = "Is Achieved";
        
        // With no flow input, the goal knob is Inputs[0] and the Bool output is Outputs[0].
        private const int GOAL_INPUT_INDEX = 0;
        private const int IS_ACHIEVED_OUTPUT_INDEX = 0;

        private const string NODE_NAME = "Is Goal Achieved";

        [SerializeField]
        private Goal _goal;
        
        public override string GetID {
            get { return ID; }
        }
        
        public override Node Create(Vector2 pos) {
            IsGoalAchievedNode node = CreateInstance<IsGoalAchievedNode>();
            node.rect = new Rect(pos.x, pos.y, 160, 85);
            node.name = NODE_NAME;

            node.CreateMutliInput(GOAL_INTPUT_NAME, "CNE_Goal");
            node.CreateOutput(IS_ACHIEVED_OUTPUT_NAME, "Bool");

            return node;
        }

        public override Node Duplicate(Vector2 pos) {
            IsGoalAchievedNode newNode = (IsGoalAchievedNode) Create(rect.position + new Vector2(20, 20));
            newNode._goal = _goal;
            
            return newNode;
        }

        protected override void NodeEnable() { }

        protected override void OnNodeValidate() { }

        protected override void NodeGUI() { }
        
        public override T GetValue<T>(int output, NodeCanvas canvas) {
            // Any index other than 0 throws, and the exception reports the index that was
            // requested.
            if (output != IS_ACHIEVED_OUTPUT_INDEX) {
                throw new NotExistingOutputException(GetID, output);
            }
            
            GetInputValue(Inputs[GOAL_INPUT_INDEX], ref _goal, canvas);
            // The goal field is first overwritten by reference from the input, then the manager's
            // bool is passed through CastValue to the requested type T.
            return CastValue<T>(GoalManager.Instance.IsGoalAchieved(_goal));
        }
    }
}
