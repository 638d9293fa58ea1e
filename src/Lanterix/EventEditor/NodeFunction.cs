/*
 * A node canvas asset used as a callable function, with named, typed input and output definitions
 * whose RuntimeValue carries data during a call. A caller stores inputs with SetInputValue, calls
 * Execute, which starts the graph at the node with id "GE_StartNode" while remembering the calling
 * canvas, and afterwards reads results with GetOutputValue. Nodes inside the graph read inputs and
 * write outputs through the same name-based methods. All lookups are linear scans comparing
 * connection names with exact, case-sensitive string equality.
 */
using System.Collections.Generic;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor {

	[NodeCanvasType("Event Editor/Node Function", "Create new Node Function", "New Node Function", "Create new Node Function")]
	[CreateAssetMenu(menuName = "60 Lanterix!/Event Editor/New Node Function")]
	public class NodeFunction : NodeCanvas {
		[SerializeField]
		[Tooltip("Name of the function that will be displayed as a name of the node that invokes it.")]
		private					string						_functionName;
		/// <summary>
		/// Holds the calling canvas only while Execute runs; it is reset to null afterwards.
		/// </summary>
		[SerializeField]
		private					NodeCanvas					_invokingCanvas;
		[SerializeField]
		private					NodeFunctionConnectionDefinition[]	_inputs;
		[SerializeField]
		private					NodeFunctionConnectionDefinition[]	_outputs;

		private					List<SetOutputValueNode>	_outputNodes;
		private					List<string>				_names = new List<string>();
		
		public					string						FunctionName				{ get { return _functionName; } }
		public					NodeFunctionConnectionDefinition[] Inputs		{ get { return _inputs; } }
		public					NodeFunctionConnectionDefinition[] Outputs		{ get { return _outputs; } }

		/// <summary>
		/// Every definition with a matching name receives the value, and an unknown name changes
		/// nothing.
		/// </summary>
		public void SetInputValue(string inputName, object value) {
			for (int i = 0; i < _inputs.Length; i++) {
				if (!_inputs[i].ConnectionName.Equals(inputName)) {
					continue;
				}
				_inputs[i].RuntimeValue = value;
			}
		}

		/// <summary>
		/// Returns the first match and throws when no input has the name, unlike SetInputValue.
		/// </summary>
		public object GetInputValue(string inputName) {
			for (int i = 0; i < _inputs.Length; i++) {
				if (!_inputs[i].ConnectionName.Equals(inputName)) {
					continue;
				}
				return _inputs[i].RuntimeValue;
			}
			throw new UnityException($"Function input {inputName} was not found in function {_functionName}");
		}
		
		/// <summary>
		/// Same rules as SetInputValue: all matches are set, unknown names are ignored.
		/// </summary>
		public void SetOutputValue(string outputName, object value) {
			for (int i = 0; i < _outputs.Length; i++) {
				if (!_outputs[i].ConnectionName.Equals(outputName)) {
					continue;
				}
				_outputs[i].RuntimeValue = value;
			}
		}

		public object GetOutputValue(string outputName) {
			for (int i = 0; i < _outputs.Length; i++) {
				if (!_outputs[i].ConnectionName.Equals(outputName)) {
					continue;
				}
				return _outputs[i].RuntimeValue;
			}
			throw new UnityException($"Function output {outputName} was not found in function {_functionName}");
		}
		
		/// <summary>
		/// Returns null when not found, so callers can distinguish a missing input without
		/// catching.
		/// </summary>
		public NodeFunctionConnectionDefinition GetInputConnectionDefinition(string inputName) {
			for (int i = 0; i < _inputs.Length; i++) {
				if (!_inputs[i].ConnectionName.Equals(inputName)) {
					continue;
				}
				return _inputs[i];
			}
			return null;
		}
		
		public NodeFunctionConnectionDefinition GetOutputConnectionDefinition(string outputName) {
			for (int i = 0; i < _outputs.Length; i++) {
				if (!_outputs[i].ConnectionName.Equals(outputName)) {
					continue;
				}
				return _outputs[i];
			}
			return null;
		}

		/// <summary>
		/// Looks up this function's own definition under the given definition's name and compares
		/// types; originalDefType reports the type this function declares.
		/// </summary>
		public NodeFunctionConnectionDefinition.EConnectionDefinitionMatchState CheckIsInputDefinitionMatched(NodeFunctionConnectionDefinition inputDef, out string originalDefType) {
			NodeFunctionConnectionDefinition nodeFunctionConnectionDefinition = GetInputConnectionDefinition(inputDef.ConnectionName);
			return CheckIsDefinitionMatched(nodeFunctionConnectionDefinition, inputDef, out originalDefType);
		}
		
		public NodeFunctionConnectionDefinition.EConnectionDefinitionMatchState CheckIsOutputDefinitionMatched(NodeFunctionConnectionDefinition outputDef, out string originalDefType) {
			NodeFunctionConnectionDefinition nodeFunctionConnectionDefinition = GetOutputConnectionDefinition(outputDef.ConnectionName);
			return CheckIsDefinitionMatched(nodeFunctionConnectionDefinition, outputDef, out originalDefType);
		}

		/// <summary>
		/// Example: the function declares "Count" as "Int" and the other says "Float", so the
		/// result is DIFFERENT_TYPE with firstDefType "Int"; if no "Count" exists, NOT_FOUND with
		/// an empty type.
		/// </summary>
		private NodeFunctionConnectionDefinition.EConnectionDefinitionMatchState CheckIsDefinitionMatched(NodeFunctionConnectionDefinition first, NodeFunctionConnectionDefinition other, out string firstDefType) {
			if (first == null) {
				firstDefType = string.Empty;
				return NodeFunctionConnectionDefinition.EConnectionDefinitionMatchState.NOT_FOUND;
			}
			
			firstDefType = first.ConnectionTypeId;
			if (!other.ConnectionTypeId.Equals(first.ConnectionTypeId)) {
				return NodeFunctionConnectionDefinition.EConnectionDefinitionMatchState.DIFFERENT_TYPE;
			}
			
			return NodeFunctionConnectionDefinition.EConnectionDefinitionMatchState.MATCHING;
		}

		#region Unity Editor

		private void CanvasGUI() {

		}

		public void DrawInfoGUI() {
		}
		
		#endregion

		public virtual void Execute(NodeCanvas invokingCanvas) {
			_invokingCanvas = invokingCanvas;
			// Every function graph is entered at the node with this id.
			ExecuteNode("GE_StartNode");
			_invokingCanvas = null;
		}
		
		protected void ExecuteNode(string nodeId) {
			EventNode firstEventNode = FindNodeOfId<EventNode>(nodeId);
			if (firstEventNode == null) {
				// The exception names both the missing id and this asset.
				throw new NodeNotFoundException(nodeId, name);
			}
			firstEventNode.ExecuteWithErrorHandling(this);
		}

		/// <summary>
		/// Example: event canvas E runs function A, so A's invoker is E and E is returned cast to
		/// T; if A then runs B, B's invoker is A, which recurses into A and again yields E. With no
		/// invoker, or itself as invoker, the current runtime event of EventManager is used; a
		/// failed cast gives null.
		/// </summary>
		public T GetOriginalCanvasAs<T>() where T: NodeCanvas {
			if (_invokingCanvas == null || _invokingCanvas == this) {
				return EventManager.Instance.RuntimeEvent as T;
			}
			
			NodeFunction nodeFunction = _invokingCanvas as NodeFunction;
			if (nodeFunction != null) {
				return nodeFunction.GetOriginalCanvasAs<T>();
			}
			
			T t = _invokingCanvas as T;
			return t;
		}
		
	}
}
