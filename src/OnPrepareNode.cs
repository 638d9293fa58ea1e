/*
 * Entry node for SurvivalEvent graphs with no inputs and one flow output; IsSingularNode returns
 * true, and Execute checks the flow outputs before running the node connected to output 0.
 */
using RG.Lanterix.EventEditor;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using UnityEngine;

[Node(false, "Flow Nodes/On Prepare Node", new[] {
	typeof(SurvivalEvent)
})]
public class OnPrepareNode : FlowNode
{
	public new const string ID = "EE_OnPrepareNode";
	public new const string NODE_NAME = "On Prepare";

	public OnPrepareNode() { }

	public override string GetID => ID;

	protected override bool IsSingularNode => true;

	public override Node Create(Vector2 pos)
	{
		OnPrepareNode node = CreateInstance<OnPrepareNode>();
		
		node.rect = new Rect(pos.x, pos.y, 150, 30);
		node.name = NODE_NAME;

		node.CreateOutput(OUTPUT_OUT_NAME, "Flow");

		return node;
	}

	public override Node Duplicate(Vector2 pos)
	{
		// Places the copy 20 units right and down from this node rather than at pos.
		return Create(rect.position + new Vector2(20, 20));
	}

	public override void Execute(NodeCanvas canvas)
	{
		CheckAreAllFlowOutputsConnected();

		Outputs[0].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
	}
}
