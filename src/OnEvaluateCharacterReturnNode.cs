/*
 * Entry node for ExpeditionEvent graphs, offered under Expedition Nodes: it has no inputs and one
 * flow output, and IsSingularNode returns true. Execute checks the flow outputs before running
 * whatever node is connected to output 0.
 */
using RG.Lanterix.EventEditor;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using UnityEngine;

[Node(false, "Expedition Nodes/On Evaluate Character Return Node", new[] {
    typeof(ExpeditionEvent)
})]
public class OnEvaluateCharacterReturnNode : FlowNode
{
    public new const string ID = "EE_OnEvaluateCharacterReturnNode";
    public new const string NODE_NAME = "On Evaluate Character Return";

    public OnEvaluateCharacterReturnNode() { }

    public override string GetID => ID;

    protected override bool IsSingularNode => true;

    public override Node Create(Vector2 pos)
    {
        OnEvaluateCharacterReturnNode node = CreateInstance<OnEvaluateCharacterReturnNode>();

        node.rect = new Rect(pos.x, pos.y, 200, 30);
        node.name = NODE_NAME;

        node.CreateOutput(OUTPUT_OUT_NAME, "Flow");

        return node;
    }

    public override Node Duplicate(Vector2 pos)
    {
        // The copy lands 20 units right and down from this node; pos is ignored.
        return Create(rect.position + new Vector2(20, 20));
    }

    public override void Execute(NodeCanvas canvas)
    {
        CheckAreAllFlowOutputsConnected();

        Outputs[0].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
    }
}
