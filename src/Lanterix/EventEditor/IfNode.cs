/*
 * Branches flow on a Bool input and also exposes that Bool as a value output. Execute reads the
 * Condition input into the serialized _condition field and runs the node behind the True or False
 * output. GetValue reads the same input again for the Result output and returns it cast to the
 * requested type. Duplicate carries _condition over to the copy.
 */
using NodeEditorFramework;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.NodeEditor;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
	[Node(false, "Flow Nodes/If Node", new [] {
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent),
        typeof(EndGameCanvas),
		typeof(Goal),
        typeof(ConditionEvent),
    })]
	public class IfNode : FlowNode
	{
		public new const string ID = "GE_IfNode";

		private const int INPUT_FLOW_INDEX = 0;
		private const int INPUT_CONDITION_INDEX = 1;
		private const int OUTPUT_TRUE_INDEX = 0;
		private const int OUTPUT_FALSE_INDEX = 1;
		private const int OUTPUT_RESULT_INDEX = 2;

		// Last condition read, kept on the node; GetInputValue receives it by ref in both Execute
		// and GetValue, and Duplicate copies it.
		[SerializeField]
		private bool _condition;

		public IfNode() { }

		public override string GetID => ID;

		public override Node Create(Vector2 pos)
		{
			IfNode node = CreateInstance<IfNode>();

			node.rect = new Rect(pos.x, pos.y, 150, 125);
			node.name = "If";

            node.CreateMutliInput(INPUT_IN_NAME, "Flow");
            // Created second, so it sits at INPUT_CONDITION_INDEX 1, after the flow input.
            node.CreateInput("Condition", "Bool");
            node.CreateOutput("True", "Flow");
            node.CreateOutput("False", "Flow");
            node.CreateOutput("Result", "Bool");

			return node;
		}

		public override Node Duplicate(Vector2 pos)
		{
			IfNode node = (IfNode)Create(rect.position + new Vector2(20, 20));
			node._condition = _condition;

			return node;
		}

		protected override void NodeEnable() { }

		protected override void NodeGUI() { }

		public override void Execute(NodeCanvas canvas)
		{
			CheckAreAllFlowOutputsConnected();

			this.GetInputValue<bool>(Inputs[INPUT_CONDITION_INDEX], ref _condition, canvas);

			if (_condition)
			{
				Outputs[OUTPUT_TRUE_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
			}
			else
			{
				Outputs[OUTPUT_FALSE_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
			}
		}

		public override T GetValue<T>(int output, NodeCanvas canvas)
		{
			// 2 is OUTPUT_RESULT_INDEX, the Result output; the True and False flow outputs carry
			// no value.
			if (output != 2) { throw new NotExistingOutputException(GetID, output); }

			this.GetInputValue<bool>(Inputs[INPUT_CONDITION_INDEX], ref _condition, canvas);

			return CastValue<T>(_condition);
		}
	}
}
