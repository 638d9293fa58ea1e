/*
 * Defines a flow node that reads a goal from its goal input, asks the goal manager to remove it
 * from the active goals, and then runs the node connected to its output. The inputs are created as
 * flow (index 0) and then goal (index 1), and the index constants rely on that order.
 */
using NodeEditorFramework;
using RG.Lanterix.Common;
using RG.Lanterix.EventEditor;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.NodeEditor;
using UnityEngine;

namespace RG.Lanterix.EventEditor {
    [Node(false, "Goal Nodes/Remove Active Goal", new[] {
        typeof(SurvivalEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent),
        typeof(ReportEvent),
        typeof(Goal)})]
    public class RemoveActiveGoalNode : GoalNode {
        public const string Id = "EE_RemoveActiveGoalNode";
        private const string FLOW_INPUT_NAME = "In";
        private const string FLOW_OUTPUT_NAME = "Out";
        
        private const string GOAL_INTPUT_NAME = "Goal";
        
        private const int FLOW_INPUT_INDEX = 0;
        private const int GOAL_INPUT_INDEX = 1;
        private const int FLOW_OUTPUT_INDEX = 0;

        private const string NODE_NAME = "Remove Game Goal";

        // The stored goal is overwritten by reference from the goal input on each Execute.
        [SerializeField]
        private Goal _goal;

        public override string GetID {
            get { return Id; }
        }

        public override Node Create(Vector2 pos) {
            RemoveActiveGoalNode node = CreateInstance<RemoveActiveGoalNode>();
            node.rect = new Rect(pos.x, pos.y, 150, 85);
            node.name = NODE_NAME;

            node.CreateMutliInput(FLOW_INPUT_NAME, "Flow");
            node.CreateInput(GOAL_INTPUT_NAME, "CNE_Goal");
            
            node.CreateOutput(FLOW_OUTPUT_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(Vector2 pos) {
            RemoveActiveGoalNode newNode = (RemoveActiveGoalNode) Create(rect.position + new Vector2(20, 20));
            newNode._goal = _goal;
            
            return newNode;
        }

        protected override void NodeEnable() { }

        protected override void OnNodeValidate() { }

        protected override void NodeGUI() { }

        public override void Execute(NodeCanvas canvas) {
            // The flow-output check runs before the goal is read or removed.
            CheckAreAllFlowOutputsConnected();
            
            GetInputValue(Inputs[GOAL_INPUT_INDEX], ref _goal, canvas);
            // Removal is requested before flow continues, so downstream nodes run after the
            // removal call has returned.
            GoalManager.Instance.RemoveActiveGoal(_goal);
            Outputs[FLOW_OUTPUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
