/*
 * Provides a source node that hands out a serialized ConsumableRemedium reference on one output
 * typed "ConsumableRemedium". Create builds the node with that output, Duplicate rebuilds it
 * through Create, and GetValue returns the stored reference for output 0.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;
using Goal = RG.Lanterix.GoalEditor.Goal;
using EndGameCanvas = RG.Lanterix.EndGameEditor.EndGameCanvas;

namespace RG.Lanterix.EventEditor
{
	[Node(false, "Supplies Nodes/Consumables/Consumable Node", new [] { typeof(SurvivalEvent), typeof(ReportEvent), typeof(Goal), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(EndGameCanvas), typeof(ConditionEvent) })]
	public class ConsumableNode : CalculationNode
	{
		public const string ID = "EE_ConsumablelNode";
		public override string GetID => ID;

		//------------------------------
		//SERIALIZE FIELDS
		[SerializeField] private ConsumableRemedium _consumable = null;

		//------------------------------
		//NODE VARIABLES
		private const string NODE_NAME = "Consumable Node";
		private const string OUTPUT_NAME = "Value";
		private const int OUTPUT_INDEX = 0;
		
		//------------------------------
		//METHODS
		public override Node Create(Vector2 pos)
		{
			var node = CreateInstance<ConsumableNode>();
			node.rect = new Rect(pos.x, pos.y, 180, 100);
			node.name = NODE_NAME;
			// The type string given here sets which inputs this output can be connected to.
			node.CreateOutput(OUTPUT_NAME, "ConsumableRemedium");
			return node;
		}

		public override Node Duplicate(Vector2 pos)
		{
			// The copy comes from Create and is placed 20 units right and down of this node's own
			// position; the pos argument is not used.
			return Create(rect.position + new Vector2(20f, 20f));
		}

		protected override void NodeEnable()
		{
		}

		protected override void NodeGUI()
		{
		}

		public override T GetValue<T>(int output, NodeCanvas canvas)
		{
			// Any output index other than 0 throws rather than returning a value.
			if (output != OUTPUT_INDEX) throw new NodeOutputNotFoundException(output, ID);

			return CastValue<T>(_consumable);
		}
	}
}
