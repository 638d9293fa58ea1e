/*
 * Provides a node that outputs a serialized ExpeditionEvent reference on its single
 * "ExpeditionEvent" output. It derives from EventNode rather than CalculationNode; Create makes
 * the output, Duplicate rebuilds the node through Create, and GetValue returns the stored event
 * for output 0.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using UnityEngine;
using Goal = RG.Lanterix.GoalEditor.Goal;
using EndGameCanvas = RG.Lanterix.EndGameEditor.EndGameCanvas;

namespace RG.Lanterix.EventEditor
{
	[Node(false, "Type Nodes/Expedition Event Node", new [] { typeof(SurvivalEvent), typeof(ReportEvent), typeof(Goal), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(EndGameCanvas), typeof(ConditionEvent) })]
	public class ExpeditionEventNode : EventNode
	{
		public const string ID = "EE_ExpeditionEventNode";
		public override string GetID => ID;

		//------------------------------
		//NODE VARIABLES
		private const string NODE_NAME = "Expedition Event";
		private const string OUTPUT_NAME = "Event";
		private const int OUTPUT_INDEX = 0;

		//------------------------------
		//SERIALIZED FIELDS
		[SerializeField] private ExpeditionEvent _event;

		//------------------------------
		//METHODS
		public override Node Create(Vector2 pos)
		{
			var node = CreateInstance<ExpeditionEventNode>();
			node.rect = new Rect(pos.x, pos.y, 180, 100);
			node.name = NODE_NAME;
			// The type string set here decides which inputs this output can be wired to.
			node.CreateOutput(OUTPUT_NAME, "ExpeditionEvent");
			return node;
		}

		public override Node Duplicate(Vector2 pos)
		{
			// Placement is offset 20 units from this node's rect; the pos argument is ignored.
			return Create(rect.position + new Vector2(20f, 20f));
		}

		protected override void NodeEnable()
		{
		}

		protected override void NodeGUI()
		{
		}

		protected override void OnNodeValidate()
		{

		}

		public override T GetValue<T>(int output, NodeCanvas canvas)
		{
			// Requests for any index but 0 throw.
			if (output != OUTPUT_INDEX) throw new NodeOutputNotFoundException(output, ID);

			return CastValue<T>(_event);
		}
	}
}
