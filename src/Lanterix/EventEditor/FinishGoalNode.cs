/*
 * Defines a flow node that reads a goal and an achieved flag from its inputs and tells the goal
 * manager to mark that goal as achieved or as failed, then continues flow through its single
 * output. The knobs are created in the order flow in, goal in, status in, flow out, and the index
 * constants mirror that order.
 */
using NodeEditorFramework;
using RG.Lanterix.Common;
using UnityEngine;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.NodeEditor;


namespace RG.Lanterix.EventEditor {
    [Node(false, "Goal Nodes/Finish Goal", new[]
    {typeof(SurvivalEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent),
        typeof(ReportEvent),
        typeof(Goal)})]
    public class FinishGoalNode : GoalNode {
        public const string ID = "EE_FinishGoalNode";
        
        private const string FLOW_INPUT_NAME = "In";
        private const string FLOW_OUTPUT_NAME = "Out";
        
        private const string GOAL_INPUT_NAME = "Goal";
        private const string GOAL_STATUS_NAME = "Achieved";
        
        private const int FLOW_INPUT_INDEX = 0;
        private const int GOAL_INPUT_INDEX = 1;
        // The Bool status knob is the third input created in Create, so it sits at Inputs[2].
        private const int STATUS_GOAL_INPUT_INDEX = 2;
        private const int FLOW_OUTPUT_INDEX = 0;

        private const string NODE_NAME = "Finish Goal";

        [SerializeField]
        private Goal _goal;
        
        // Starts as true; Execute passes it by reference so the status input can overwrite it
        // before the branch is chosen.
        [SerializeField]
        private bool _isAchieved = true;
        
        public override string GetID { get{ return ID; } }
        
        public override Node Create(Vector2 pos) {
            FinishGoalNode node = CreateInstance<FinishGoalNode>();
            node.rect = new Rect(pos.x, pos.y, 160, 85);
            node.name = NODE_NAME;

            node.CreateMutliInput(FLOW_INPUT_NAME, "Flow");
            node.CreateInput(GOAL_INPUT_NAME, "CNE_Goal");
            node.CreateInput(GOAL_STATUS_NAME, "Bool");
            
            node.CreateOutput(FLOW_OUTPUT_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(Vector2 pos) {
            FinishGoalNode newNode = (FinishGoalNode) Create(rect.position + new Vector2(20, 20));
            // _isAchieved is copied so the duplicate keeps the same status.
            newNode._goal = _goal;
            newNode._isAchieved = _isAchieved;
            
            return newNode;
        }

        protected override void NodeEnable() { }

        protected override void OnNodeValidate() { }

        protected override void NodeGUI() { }

        public override void Execute(NodeCanvas canvas) {
            CheckAreAllFlowOutputsConnected();
            
            GetInputValue(Inputs[GOAL_INPUT_INDEX], ref _goal, canvas);
            GetInputValue(Inputs[STATUS_GOAL_INPUT_INDEX], ref _isAchieved, canvas);

            // A true status calls MarkGoalAsAchieved and a false one calls MarkGoalAsFailed; for
            // example, a status input of false sends the goal to the failed call, and flow still
            // continues afterwards.
            if (_isAchieved) {
                GoalManager.Instance.MarkGoalAsAchieved(_goal);
            } else {
                GoalManager.Instance.MarkGoalAsFailed(_goal);
            }
            
            // Flow moves on only after one of the two goal-state calls has returned.
            Outputs[FLOW_OUTPUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
