/*
 * Entry node for SurvivalEvent graphs: it has no inputs and a single flow output, IsSingularNode
 * returns true, and Execute checks the flow outputs and then runs the node connected to output 0.
 */
using System;
using RG.Lanterix.EventEditor;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using UnityEngine;

[Node(false, "Flow Nodes/On Action Node", new[] {
	typeof(SurvivalEvent)
})]
public class OnActionNode : FlowNode
{
	public new const string ID = "EE_OnActionNode";
	public new const string NODE_NAME = "On Action";

	public OnActionNode() { }

	public override string GetID => ID;

	protected override bool IsSingularNode => true;

	public override Node Create(Vector2 pos)
	{
		OnActionNode node = CreateInstance<OnActionNode>();
		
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

		Outputs[0].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
	}
}
