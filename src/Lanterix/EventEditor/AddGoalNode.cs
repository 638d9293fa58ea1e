/*
 * Defines a flow node that takes a goal from its goal input, registers it with the goal manager as
 * active, and then passes flow to the next node. Create builds the knobs in a fixed order (flow
 * in, goal in, flow out), and Execute reaches them by position, so the index constants depend on
 * that order.
 */
using NodeEditorFramework;
using RG.Lanterix.Common;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.NodeEditor;
using UnityEngine;

namespace RG.Lanterix.EventEditor {
    [Node(false, "Goal Nodes/Add Goal", new[] {
        typeof(SurvivalEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent),
        typeof(ReportEvent),
        typeof(Goal)})]
    public class AddGoalNode : GoalNode {
        private const string FLOW_INPUT_NAME = "In";
        private const string FLOW_OUTPUT_NAME = "Out";
        private const string GOAL_INTPUT_NAME = "Goal";
        
        // These indexes follow the creation order in Create: Inputs[0] is the flow multi-input,
        // Inputs[1] is the goal input, and Outputs[0] is the only output.
        private const int FLOW_INPUT_INDEX = 0;
        private const int GOAL_INPUT_INDEX = 1;
        private const int FLOW_OUTPUT_INDEX = 0;

        private const string NODE_NAME = "Add Goal";

        // Execute passes this goal by reference to GetInputValue, so the value read from the goal
        // input is written back into this field before it is used.
        [SerializeField]
        private Goal _goal;

        public const string Id = "EE_AddGoalNode";
        
        public override string GetID {
            get { return Id; }
        }
        
        public override Node Create(Vector2 pos) {
            AddGoalNode node = CreateInstance<AddGoalNode>();
            node.rect = new Rect(pos.x, pos.y, 160, 85);
            node.name = NODE_NAME;

            node.CreateMutliInput(FLOW_INPUT_NAME, "Flow");
            node.CreateInput(GOAL_INTPUT_NAME, "CNE_Goal");
            node.CreateOutput(FLOW_OUTPUT_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(Vector2 pos) {
            // The copy is placed 20 units right and down from this node's own rect, and it keeps
            // the same goal reference.
            AddGoalNode newNode = (AddGoalNode) Create(rect.position + new Vector2(20, 20));
            newNode._goal = _goal;
            
            return newNode;
        }

        protected override void NodeEnable() { }

        protected override void OnNodeValidate() { }

        protected override void NodeGUI() { }

        public override void Execute(NodeCanvas canvas) {
            CheckAreAllFlowOutputsConnected();
            
            GetInputValue(Inputs[GOAL_INPUT_INDEX], ref _goal, canvas);
            // The goal is added before flow moves on, so downstream nodes run after the add call
            // has returned.
            GoalManager.Instance.AddActiveGoal(_goal);
            Outputs[FLOW_OUTPUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
