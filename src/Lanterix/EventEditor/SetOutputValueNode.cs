/*
 * Inside a NodeFunction canvas, a flow step that writes one function output. When reached through
 * "In", Execute reads the value from input index 1, stores it on the parent function under the
 * name held in _outputDefinition, and then continues to the node on "Out". The invoking node reads
 * that stored value once the function's run returns. The header text color follows the
 * definition's connection type id.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using UnityEngine;

namespace RG.Lanterix.EventEditor {

	[Node(false, "Function Nodes/Set Output Value Node", new [] { typeof(NodeFunction)})]
	public class SetOutputValueNode : EventNode {
		public 		const	string		ID						= "EE_SetOutputValueNode";
		private		const	string		NODE_NAME_PARTIAL		= "Set Output: ";
		private		const	string		NODE_NAME				= "Set Output Value";
		
		private		const	string		INPUT_VALUE_NAME		= "Value";
		private		const	string		INPUT_IN_NAME			= "In";
		
		private		const	string		OUTPUT_OUT_NAME			= "Out";
		
		[SerializeField]
		private					NodeFunctionConnectionDefinition	_outputDefinition;
		[SerializeField]
		private					bool					_inputCreated;
		[SerializeField]
		private					string					_lastConnectionTypeId = string.Empty;
		
		public	override		string					GetID						{ get { return ID; } }
		

		#region Overrides

		public override Node Create(Vector2 pos) {
			SetOutputValueNode node = CreateInstance<SetOutputValueNode>();
			node.rect	= new Rect(pos.x, pos.y, 300f, 250f);
			node.name	= NODE_NAME;
			// Flow input comes first so the value knob Execute reads sits at index 1.
			node.CreateMutliInput(INPUT_IN_NAME, "Flow");
			node.CreateOutput(OUTPUT_OUT_NAME, "Flow");
			
			return node;
		}
		
		public override Node Duplicate(Vector2 pos) {
			SetOutputValueNode newNode = (SetOutputValueNode) Create(rect.position + new Vector2(20f, 20f));
			// A new definition object keeps the copy's name and type independent from the
			// original.
			newNode._outputDefinition = new NodeFunctionConnectionDefinition();
			newNode._outputDefinition.ConnectionName = _outputDefinition.ConnectionName;
			newNode._outputDefinition.ConnectionTypeId = _outputDefinition.ConnectionTypeId;
			newNode._inputCreated = false;
			newNode._lastConnectionTypeId = string.Empty;
			// The copy is announced to editor callbacks here, which Create itself does not do.
			NodeEditorCallbacks.IssueOnAddNode(newNode);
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
				guiStyle.normal.textColor = ConnectionTypes.GetTypeData(_outputDefinition.ConnectionTypeId).Color;
				return guiStyle;
			}
		}

		protected override GUIStyle HeaderBoxBold {
			get {
				GUIStyle guiStyle = base.HeaderBoxBold;
				guiStyle.normal.textColor = ConnectionTypes.GetTypeData(_outputDefinition.ConnectionTypeId).Color;
				return guiStyle;
			}
		}

		private void RecreateInputIfNecessary() {
		}

		private void CreateValueInput() {
		}

		private void RemoveValueInput() {
		}

		protected override void OnNodeValidate() {
		}

		// Returns true for any name.
		public bool HasOutputSet(string outputDefinitionName) {
			return true;
		}
		public override void Execute(NodeCanvas canvas) {
			NodeFunction nodeFunction = ParentCanvas as NodeFunction;
			// Outputs only exist on a NodeFunction canvas, so any other parent canvas is an error.
			if (nodeFunction == null) {
				throw new UnityException("Variable nodeFunction is null. Is this node somehow not added to Node Function type of canvas?");
			}
			// An output name the function does not declare is silently ignored by SetOutputValue.
			nodeFunction.SetOutputValue(_outputDefinition.ConnectionName, GetInputValue<object>(Inputs[1], canvas));
			CheckAreAllFlowOutputsConnected();
			// Outputs[0] is the "Out" flow knob; execution continues through it after the value is
			// stored.
			Outputs[0].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
		}

		#endregion
	}
}
