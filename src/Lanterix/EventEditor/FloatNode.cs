/*
 * Provides a source node that outputs one serialized float on a "Float" output. Create builds the
 * node with that output, Duplicate copies the stored value into a new node, and GetValue returns
 * it for output 0.
 */
using System;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using UnityEngine;
using Goal = RG.Lanterix.GoalEditor.Goal;
using EndGameCanvas = RG.Lanterix.EndGameEditor.EndGameCanvas;

namespace RG.Lanterix.EventEditor
{
	/// <summary>
	/// Registers the node under "Type Nodes" for the listed canvas types, Goal canvases included.
	/// </summary>
	[Node(false, "Type Nodes/Float Node", new [] { typeof(SurvivalEvent), typeof(ReportEvent), typeof(Goal), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(EndGameCanvas), typeof(ConditionEvent) })]
	public class FloatNode : CalculationNode
	{
		public const string ID = "EE_floatNode";
		public override string GetID => ID;

		//------------------------------
		//SERIALIZE FIELDS
		[SerializeField]
		private float _value;

		//------------------------------
		//NODE VARIABLES
		private const string NODE_NAME = "Float Node";
		private const string OUTPUT_NAME = "Value";
		private const int OUTPUT_INDEX = 0;

		//------------------------------
		//METHODS
		public override Node Create(Vector2 pos)
		{
			var node = CreateInstance<FloatNode>();
			// Each new node gets a fixed 180 by 100 rect at the requested position.
			node.rect = new Rect(pos.x, pos.y, 180, 100);
			node.name = NODE_NAME;
			node.CreateOutput(OUTPUT_NAME, "Float");
			return node;
		}

		public override Node Duplicate(Vector2 pos)
		{
			// A duplicate is a fresh node offset by 20 units that keeps the same value.
			var node = (FloatNode)Create(rect.position + new Vector2(20f, 20f));
			node._value = _value;
			return node;
		}

		protected override void NodeEnable()
		{
		}

		protected override void NodeGUI()
		{

		}

		public override T GetValue<T>(int output, NodeCanvas canvas)
		{
			// Only output 0 exists; any other index throws with this node's ID.
			if (output!= OUTPUT_INDEX) throw new NodeOutputNotFoundException(output, ID);

			return CastValue<T>(_value);
		}
	}
}
