/*
 * Entry node usable in SurvivalEvent, ReportEvent and SystemEvent graphs: it has no inputs and one
 * flow output, IsSingularNode returns true, and Execute checks the flow outputs and then runs the
 * node connected to output 0.
 */
using RG.Lanterix.EventEditor;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using UnityEngine;

[Node(false, "Flow Nodes/On Report Node", new[] {
	typeof(SurvivalEvent),
	typeof(ReportEvent),
	typeof(SystemEvent)
})]
public class OnReportNode : FlowNode
{
	public new const string ID = "EE_OnReportNode";
	public new const string NODE_NAME = "On Report";

	public OnReportNode() { }

	public override string GetID => ID;

	protected override bool IsSingularNode => true;

	public override Node Create(Vector2 pos)
	{
		OnReportNode node = CreateInstance<OnReportNode>();
		
		node.rect = new Rect(pos.x, pos.y, 150, 30);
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

		// Index 0 is the single output Create makes.
		Outputs[0].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
	}
}
