/*
 * Ends a branch of flow in an event graph: the node has one multi-input flow knob and no outputs,
 * and its Execute does nothing, so control that reaches it stops here.
 */
using NodeEditorFramework;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.NodeEditor;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
	[Node(false, "Flow Nodes/End Flow Node", new[] {
		typeof(SurvivalEvent),
		typeof(ReportEvent),
		typeof(SystemEvent),
		typeof(NodeFunction),
		typeof(SystemStatusEvent),
		typeof(ExpeditionEvent),
		typeof(EndGameCanvas),
		typeof(Goal),
        typeof(ConditionEvent)
    })]
	public class EndFlowNode : FlowNode
	{
		public new const string ID = "EE_EndFlowNode";

		public EndFlowNode() { }

		public override string GetID => ID;

		public override Node Create(Vector2 pos)
		{
			EndFlowNode node = CreateInstance<EndFlowNode>();

			node.rect = new Rect(pos.x, pos.y, 150, 50);
			node.name = "End Flow";

			node.CreateMutliInput(INPUT_IN_NAME, "Flow");

			return node;
		}
		public override Node Duplicate(Vector2 pos)
		{
			// Places the copy 20 units right and down from this node; the pos argument is not
			// used.
			return Create(rect.position + new Vector2(20, 20));
		}
		public override void Execute(NodeCanvas canvas) { }
	}
}
