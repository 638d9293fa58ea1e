/*
 * Runs a NodeFunction canvas as one step of a flow graph and exposes that function's results as
 * value outputs. Execute copies each value input knob after the flow input into the function input
 * of the same name, runs the function, then copies every function output into a dictionary keyed
 * by output knob name. Only after that does control move on to the node on the "Out" flow output.
 * GetValue answers downstream reads from that dictionary, so values are the ones from the most
 * recent Execute.
 */
using System.Collections.Generic;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using UnityEngine;

namespace RG.Lanterix.EventEditor {

	[Node(false, "Function Nodes/Execute Function Node", new [] { typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(GoalEditor.Goal), typeof(ConditionEvent) })]
	public class ExecuteFunctionNode : EventNode {
		public 		const	string		ID						= "EE_ExecuteFunctionNode";
		private		const	string		PARTIAL_NODE_NAME		= "Execute: ";
		private		const	string		NODE_NAME				= "Execute Function Node";
		
		private		const	string		INPUT_IN_NAME			= "In";
		private		const	string		OUTPUT_OUT_NAME			= "Out";
		private		const	string		NODE_FUNCTION_NOT_SET_MESSAGE = "Node function is not set.";
		
		[SerializeField]
		private					NodeFunction			_nodeFunction;
		[SerializeField]
		private					NodeFunction			_lastNodeFunction;
		[SerializeField]
		private					bool					_functionParsed;
		// Snapshot of function outputs taken right after the function runs; it stays null until
		// the first Execute.
		private					Dictionary<string, object>	_outputValues;
		private					bool					_refreshKnobs;

		public	override		string					GetID				{ get { return ID; } }
		public	NodeFunction	Function			{ get { return _nodeFunction; } }


		#region Overrides

		// The flow input and flow output are created first so they sit at index 0; value knobs
		// follow, which is why the Inputs and Outputs loops start at 1.
		public override Node Create(Vector2 pos) {
			ExecuteFunctionNode node = CreateInstance<ExecuteFunctionNode>();
			node.rect	= new Rect(pos.x, pos.y, 300f, 200f);
			node.name	= NODE_NAME;
			
			node.CreateMutliInput(INPUT_IN_NAME, "Flow");
			node.CreateOutput(OUTPUT_OUT_NAME, "Flow");
			
			return node;
		}

		public override Node Duplicate(Vector2 pos) {
			// The copy is placed 20 units right and down of this node's own rect.
			ExecuteFunctionNode newNode = (ExecuteFunctionNode) Create(rect.position + new Vector2(20f, 20f));
			// The copy refers to the same NodeFunction asset, while its parse state is cleared
			// below.
			newNode._nodeFunction = _nodeFunction;
			newNode._lastNodeFunction = null;
			newNode._functionParsed = false;

			return newNode;
		}

		protected		override	void NodeEnable() {

		}

		protected		override	void NodeGUI() {

		}

		protected		override	void OnNodeValidate() {

		}
		
		private void ParseFunctionIfNecessary() {
		}

		private void ClearFunction() {
		}

		private void ParseFunction() {
		}

		public override void Execute(NodeCanvas canvas) {
			SetInputValues(canvas);
			// The function is given this node's own canvas as its invoker, which is what
			// GetOriginalCanvasAs later walks back through.
			_nodeFunction.Execute(ParentCanvas);
			SetOutputValues();
			
			Outputs[0].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
		}

		private void SetInputValues(NodeCanvas canvas) {
			// Index 0 is the "In" flow knob, so only value knobs are passed; each is matched to a
			// function input by knob name.
			for (int i = 1; i < Inputs.Count; i++) {
				_nodeFunction.SetInputValue(Inputs[i].name, GetInputValue<object>(Inputs[i], canvas));
			}
		}

		private void SetOutputValues() {
			// The dictionary is reused across runs and emptied so no stale outputs survive.
			if (_outputValues == null) {
				_outputValues = new Dictionary<string, object>();
			} else {
				_outputValues.Clear();
			}
			for (int i = 1; i < Outputs.Count; i++) {
				// Add throws if two output knobs share a name.
				_outputValues.Add(Outputs[i].name, _nodeFunction.GetOutputValue(Outputs[i].name));
			}

		}
		
		public override T GetValue<T>(int output, NodeCanvas canvas) {
			// Index 0 is the flow output and has no value; for example with Outputs.Count of 3,
			// only 1 and 2 are valid and 3 throws.
			if (output == 0 || output > Outputs.Count - 1) {
				throw new NotExistingOutputException(GetID, output);
			}
			string outputName = Outputs[output].name;
			// The dictionary indexer throws if the name was not captured by the last
			// SetOutputValues.
			return CastValue<T>(_outputValues[outputName]);
		}

		#endregion
	}
}
