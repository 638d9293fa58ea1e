/*
 * Entry node for ConditionEvent graphs. It has no input and a single flow output, and running it
 * checks that flow outputs are connected before passing control to whatever node follows.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;

namespace RG.Lanterix.EventEditor
{
    [Node(
        false,
        "Flow Nodes/Condition Evaluation Node",
        new System.Type[]
        {
            typeof(ConditionEvent)
        })]
    public class ConditionEvaluationNode : FlowNode
    {
        public const string ID = "EE_ConditionEvaluationNode";
        public const string NODE_NAME = "Condition Evaluation";

        public override string GetID => ID;

        // Reports true to the base class's singular-node check.
        protected override bool IsSingularNode => true;

        public override Node Create(UnityEngine.Vector2 pos)
        {
            var node = UnityEngine.ScriptableObject.CreateInstance<ConditionEvaluationNode>();

            node.rect = new UnityEngine.Rect(pos.x, pos.y, 150, 30);
            node.name = NODE_NAME;

            // No input is created, so this node can only start a flow and is never reached from
            // another node.
            node.CreateOutput(OUTPUT_OUT_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(UnityEngine.Vector2 pos)
        {
            // A copy has no state of its own, so a fresh node offset by (20, 20) is enough.
            return Create(rect.position + new UnityEngine.Vector2(20, 20));
        }

        public override void Execute(NodeCanvas canvas)
        {
            // Runs before following output 0, so an unconnected output is caught here rather than
            // at the call on the next line.
            CheckAreAllFlowOutputsConnected();

            Outputs[0].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
