/*
 * Inside a NodeFunction canvas, exposes one of the function's inputs as a readable value. GetValue
 * takes the parent canvas as a NodeFunction and returns the runtime value stored under the name
 * held in _inputDefinition, which the invoking node set before starting the function. The header
 * text color is looked up from the same definition's connection type id.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using UnityEngine;

namespace RG.Lanterix.EventEditor {

	[Node(false, "Function Nodes/Get Input Value Node", new [] { typeof(NodeFunction)})]
	public class GetInputValueNode : EventNode {
		public 		const	string		ID						= "EE_GetInputValueNode";
		private		const	string		NODE_NAME_PARTIAL		= "Get Input: ";
		private		const	string		NODE_NAME				= "Get Input Value";
		
		private		const	string		OUTPUT_VALUE_NAME		= "Value";
		
		[SerializeField]
		private					NodeFunctionConnectionDefinition	_inputDefinition;
		[SerializeField]
		private					bool					_outputCreated;
		[SerializeField]
		private					string					_lastConnectionTypeId = string.Empty;
		
		public	override		string							GetID				{ get { return ID; } }
		

		#region Overrides

		// No knobs are created here, unlike the other function nodes.
		public override Node Create(Vector2 pos) {
			GetInputValueNode node = CreateInstance<GetInputValueNode>();
			node.rect	= new Rect(pos.x, pos.y, 300f, 250f);
			node.name	= NODE_NAME;
			
			return node;
		}
		
		public override Node Duplicate(Vector2 pos) {
			GetInputValueNode newNode = (GetInputValueNode) Create(rect.position + new Vector2(20f, 20f));
			// A new definition object is made so the copy and the original can be renamed or
			// retyped independently; only name and type id carry over.
			newNode._inputDefinition = new NodeFunctionConnectionDefinition();
			newNode._inputDefinition.ConnectionName = _inputDefinition.ConnectionName;
			newNode._inputDefinition.ConnectionTypeId = _inputDefinition.ConnectionTypeId;
			newNode._outputCreated = false;
			newNode._lastConnectionTypeId = string.Empty;
			return newNode;
		}

		protected		override	void NodeEnable() {

		}

		protected		override	void NodeGUI() {

		}

		private void UpdateNodeTitle() {
		}

		protected override GUIStyle HeaderBox {
			get {
				GUIStyle guiStyle = base.HeaderBox;
				// Header text takes the color registered for this input's connection type id.
				guiStyle.normal.textColor = ConnectionTypes.GetTypeData(_inputDefinition.ConnectionTypeId).Color;
				return guiStyle;
			}
		}

		protected override GUIStyle HeaderBoxBold {
			get {
				GUIStyle guiStyle = base.HeaderBoxBold;
				guiStyle.normal.textColor = ConnectionTypes.GetTypeData(_inputDefinition.ConnectionTypeId).Color;
				return guiStyle;
			}
		}

		private void RecreateOutputIfNecessary() {
		}

		private void CreateValueOutput() {
		}

		private void RemoveValueOutput() {
		}

		protected override void OnNodeValidate() {
		}

		// The output index is not checked, so every output returns the same input value.
		public override T GetValue<T>(int output, NodeCanvas canvas) {
			NodeFunction nodeFunction = ParentCanvas as NodeFunction;
			// The value only exists on a NodeFunction canvas, so any other parent canvas is an
			// error.
			if (nodeFunction == null) {
				throw new UnityException("Variable nodeFunction is null. Is this node somehow not added to Node Function type of canvas?");
			}
			// Throws if the function has no input of this name; returns null if the input exists
			// but was never set for this run.
			return CastValue<T>(nodeFunction.GetInputValue(_inputDefinition.ConnectionName));
		}

		#endregion
	}
}
