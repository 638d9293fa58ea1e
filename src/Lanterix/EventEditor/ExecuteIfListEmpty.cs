/*
 * Branches flow on whether a list input is empty, and also exposes that test as a Bool output.
 * Execute reads the list from input 1 and runs the node behind either the empty or the not-empty
 * flow output. GetValue serves the Bool output by reading the same input again, so the two paths
 * share no stored state. A null list counts as empty in both paths.
 */
using System.Collections;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using UnityEngine;
using ListConnection = RG.Lanterix.NodeEditor.ListConnection;

namespace RG.Lanterix.EventEditor
{
	[Node(false, "Flow Nodes/Execute If List Empty Node", new[] {
        typeof(SurvivalEvent),
	    typeof(ReportEvent),
	    typeof(SystemEvent),
	    typeof(NodeFunction),
	    typeof(SystemStatusEvent),
	    typeof(ExpeditionEvent),
	    typeof(EndGameEditor.EndGameCanvas),
	})]
	public class ExecuteIfListEmpty : FlowNode
	{
		public new const string ID = "GE_ExecuteIfListEmptyNode";

		private const int INPUT_FLOW_INDEX = 0;
		private const int INPUT_CONDITION_INDEX = 1;
		private const int OUTPUT_TRUE_INDEX = 0;
		private const int OUTPUT_FALSE_INDEX = 1;
		// Outputs are indexed in the order Create adds them: 0 Out Empty, 1 Out Not Empty, 2 Is
		// Empty Bool.
		private const int OUTPUT_RESULT_INDEX = 2;

		public ExecuteIfListEmpty() { }

		public override string GetID => ID;

		public override Node Create(Vector2 pos)
		{
			ExecuteIfListEmpty node = CreateInstance<ExecuteIfListEmpty>();

			node.rect = new Rect(pos.x, pos.y, 150, 125);
			node.name = "Execute If List Empty";

			node.CreateMutliInput(INPUT_IN_NAME, "Flow");
			node.CreateInput("List", ListConnection.ID);
			node.CreateOutput("Out Empty", "Flow");
			node.CreateOutput("Out Not Empty", "Flow");
			node.CreateOutput("Is Empty Bool", "Bool");

			return node;
		}

		public override Node Duplicate(Vector2 pos)
		{
			return Create(rect.position + new Vector2(20, 20));
		}

		protected override void NodeGUI() { }

		public override void Execute(NodeEditorFramework.NodeCanvas canvas)
		{
			CheckAreAllFlowOutputsConnected();

			IList list = this.GetInputValue<IList>(Inputs[INPUT_CONDITION_INDEX], canvas);

			// A null list takes the same branch as a list with Count 0.
			if (list == null || list.Count == 0)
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
			if (output != OUTPUT_RESULT_INDEX)
			{
				// Only index 2 is a value output; asking for either flow output throws.
				throw new NotExistingOutputException(GetID, output);
			}

			IList list = this.GetInputValue<IList>(Inputs[INPUT_CONDITION_INDEX], canvas);

			return CastValue<T>(list == null || list.Count == 0);
		}
	}
}
