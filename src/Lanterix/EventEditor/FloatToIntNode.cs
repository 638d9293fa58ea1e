/*
 * Converts the float read from its one input into an int on its one output. OnNodeValidate warns
 * when the input is unconnected, and GetValue reads the input again each time output 0 is
 * requested, so the result follows the upstream value.
 */
using System;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using UnityEngine;
using EndGameCanvas = RG.Lanterix.EndGameEditor.EndGameCanvas;

namespace RG.Lanterix.EventEditor
{
	[Node(false, "Calculation/Casting/Float To Int Node", new [] { typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(EndGameCanvas), typeof(ConditionEvent) })]
	public class FloatToIntNode : CalculationNode
	{
		public const string ID = "EE_FloatToIntNode";
		public override string GetID => ID;

		//------------------------------
		//NODE VARIABLES
		private const string INPUT_VALUE_NAME = "Value";
		private const string OUTPUT_RESULT_NAME = "Result";
		private const string NODE_NAME = "Float To Int";
		private const int INPUT_VALUE_INDEX = 0;

		//------------------------------
		//METHODS
		public override Node Create(Vector2 pos)
		{
			var node = CreateInstance<FloatToIntNode>();
			node.rect = new Rect(pos.x, pos.y, 150, 60);
			node.name = NODE_NAME;
			node.CreateInput(INPUT_VALUE_NAME, "Float");
			node.CreateOutput(OUTPUT_RESULT_NAME, "Int");
			return node;
		}

		public override Node Duplicate(Vector2 pos)
		{
			return Create(rect.position + new Vector2(20f, 20f));
		}

		protected override void OnNodeValidate()
		{
			// Inputs[0] is the single "Float" input that Create adds.
			if (!Inputs[INPUT_VALUE_INDEX].isConnected)
			{
				LogMessage("Input not connected. Result will be null.", EMessageType.WARNING);
			}
		}

		public override T GetValue<T>(int output, NodeCanvas canvas)
		{
			if (output != 0) throw new NotExistingOutputException(GetID, output);

			float input = GetInputValue<float>(Inputs[INPUT_VALUE_INDEX], canvas);
			// Convert.ToInt32 rounds to the nearest integer with ties going to the even number, so
			// 2.5 gives 2, 3.5 gives 4 and 2.7 gives 3; NaN or a value outside the int range
			// throws OverflowException.
			return CastValue<T>(Convert.ToInt32(input));
		}
	}
}
