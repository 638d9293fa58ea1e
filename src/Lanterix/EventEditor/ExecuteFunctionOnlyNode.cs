/*
 * Runs a NodeFunction that arrives through the "Function" input knob, then passes control to the
 * node on the "Out" flow output. No values are passed into or read back from the function, and the
 * function is fetched again on every run, so the serialized field only holds the last one
 * received.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using UnityEngine;

namespace RG.Lanterix.EventEditor {

	[Node(false, "Function Nodes/Execute Function Only Node", new [] { typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(GoalEditor.Goal), typeof(ConditionEvent) })]
	public class ExecuteFunctionOnlyNode : EventNode {
		public 		const	string		ID						= "EE_ExecuteFunctionOnlyNode";
		private		const	string		NODE_NAME				= "Execute Function Node";
		
		private		const	string		INPUT_IN_NAME			= "In";
		private		const	string		INPUT_FUNCTION_NAME		= "Function";
		private		const	string		OUTPUT_OUT_NAME			= "Out";
		
		[SerializeField]
		private					NodeFunction			_nodeFunction;

		public	override		string					GetID				{ get { return ID; } }
		public	NodeFunction	Function			{ get { return _nodeFunction; } }
		

		#region Overrides

		public override Node Create(Vector2 pos) {
			ExecuteFunctionOnlyNode node = CreateInstance<ExecuteFunctionOnlyNode>();
			node.rect	= new Rect(pos.x, pos.y, 300f, 200f);
			node.name	= NODE_NAME;
			
			node.CreateMutliInput(INPUT_IN_NAME, "Flow");
			// Execute reads this knob as Inputs[1], so it must stay second after the flow input.
			node.CreateInput(INPUT_FUNCTION_NAME, "NodeFunction");
			node.CreateOutput(OUTPUT_OUT_NAME, "Flow");
			
			return node;
		}

		public override Node Duplicate(Vector2 pos) {
			// The copy gets fresh knobs only; its function comes from its own connection at run
			// time.
			return Create(rect.position + new Vector2(20f, 20f));
		}

		public override void Execute(NodeCanvas canvas) {
			GetInputValue(Inputs[1], ref _nodeFunction, canvas);
			// The function records this node's canvas as its invoker.
			_nodeFunction.Execute(ParentCanvas);
			Outputs[0].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
		}

		#endregion
	}
}
