/*
 * Entry node for ExpeditionEvent graphs: it has no inputs and one flow output, IsSingularNode
 * returns true, and Execute checks the flow outputs and then runs the node connected to output 0.
 */
using RG.Lanterix.EventEditor;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using UnityEngine;

[Node(false, "Expedition Nodes/On Expedition Start Node", new[] {
	typeof(ExpeditionEvent)
})]
public class OnExpeditionStartNode : FlowNode
{
	public new const string ID = "EE_OnExpeditionStartNode";
	public new const string NODE_NAME = "On Expedition Start";

	public OnExpeditionStartNode() { }

	public override string GetID => ID;

	protected override bool IsSingularNode => true;

	public override Node Create(Vector2 pos)
	{
		OnExpeditionStartNode node = CreateInstance<OnExpeditionStartNode>();
		
		node.rect = new Rect(pos.x, pos.y, 200, 30);
		node.name = NODE_NAME;

		node.CreateOutput(OUTPUT_OUT_NAME, "Flow");

		return node;
	}

	public override Node Duplicate(Vector2 pos)
	{
		return Create(rect.position + new Vector2(20, 20));
	}

	public override void Execute(NodeCanvas canvas)
	{
		CheckAreAllFlowOutputsConnected();

		// Output 0 is the only output, the one Create adds as OUTPUT_OUT_NAME.
		Outputs[0].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
	}
}
