/*
 * A flow node that starts a graph: it is created with a single Flow output, and executing it hands
 * control to the node connected to that output.
 */
using NodeEditorFramework;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.NodeEditor;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Flow Nodes/Start Node", typeof(Goal), typeof(EndGameCanvas), typeof(NodeFunction))]
    public class StartNode : FlowNode
    {
        public const string ID = "GE_StartNode";

        private const string NODE_NAME = "Start";

        public override string GetID
        {
            get { return ID; }
        }

        public override Node Create(Vector2 pos)
        {
            StartNode node_default = CreateInstance<StartNode>();
            // A fixed 150 by 50 box at the given position; its one flow output lands at index 0,
            // which Execute relies on.
            node_default.rect = new Rect(pos.x, pos.y, 150, 50);
            node_default.name = NODE_NAME;
            node_default.CreateOutput(OUTPUT_OUT_NAME, "Flow");
            return node_default;
        }

        public override void Execute(NodeCanvas canvas)
        {
            CheckAreAllFlowOutputsConnected();
            // After the check on flow outputs, control goes to the LanterixNode across output 0,
            // and that node runs through its error-handling execute.
            Outputs[0].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The pos argument is not used; the copy is placed 20 units right of and below this
            // node.
            return Create(rect.position + new Vector2(20, 20));
        }
    }
}
