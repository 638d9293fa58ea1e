/*
 * Subtracts a variable number of int or float values from the first one and exposes the difference
 * on one output. Two fallback lists are indexed like the input knobs, and _type chooses which list
 * and which knob types are active. Create builds two Int inputs with zero fallbacks, and Duplicate
 * rebuilds one input per entry of the active list. GetValue calls Calculate and truncates the
 * result to int when the kind is Int.
 */
using NodeEditorFramework;
using NodeEditorFramework.Utilities;
using RG.Lanterix.NodeEditor;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using RG.Lanterix.EndGameEditor;

namespace RG.Lanterix.EventEditor
{
	[Node( false, "Calculation/Operations/Subtract Node", new Type[] {typeof(SurvivalEvent),typeof(ReportEvent),typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(EndGameEditor.EndGameCanvas), typeof(ConditionEvent)} )]
	public class SubtractNode : CalculationNode
	{
		public const string ID = "GE_SubtractNode";
		// One fallback per input, in knob order; Calculate reads Inputs[i] together with entry i,
		// so these lengths have to track the input count.
		[SerializeField]
		private List<int> _intValues;
		[SerializeField]
		private List<float> _floatValues;
		[SerializeField]
		private EValueType _type;
		[SerializeField]
		private EValueType _lastType;
		[SerializeField]
		private bool _created;
		[NonSerialized]
		private bool _isBeingDuplicated;

		// A 1-based number is appended to this prefix, giving "Value 1", "Value 2" and so on.
		private const string INPUT_VALUE_NAME = "Value ";
		private const string OUTPUT_RESULT_NAME = "Result";
		private const int OUTPUT_RESULT_INDEX = 0;
		private const string NODE_NAME = "Subtract";
		[SerializeField]
		private string _typeConnection = string.Empty;

        public SubtractNode () { }


		public override string GetID { get { return ID; } }

		public override Node Create(Vector2 pos)
		{
			SubtractNode node = CreateInstance<SubtractNode>();
			
			node.rect = new Rect(pos.x, pos.y, 150, 80);
			node.name = NODE_NAME;

			node.CreateInput(INPUT_VALUE_NAME+1, "Int");
			node.CreateInput(INPUT_VALUE_NAME+2, "Int");
			node.CreateOutput( OUTPUT_RESULT_NAME, "Int");

			node._intValues = new List<int>();
			node._intValues.Add(0);
			node._intValues.Add(0);
			
			node._floatValues = new List<float>();
			node._floatValues.Add(0.0f);
			node._floatValues.Add(0.0f);

			node._type = EValueType.INT;
			node._lastType = EValueType.INT;

			node._isBeingDuplicated = false;
			
			return node;
		}

		public override Node Duplicate( Vector2 pos )
		{

			SubtractNode node = CreateInstance<SubtractNode>();
			
			// Same size as this node, offset 20 units right and down.
			node.rect = new Rect( rect.position.x + 20, rect.position.y + 20, rect.width, rect.height );
			node.name = NODE_NAME;
			node._isBeingDuplicated = true;

			node._intValues = new List<int>(_intValues);
			node._floatValues = new List<float>(_floatValues);
			node._type = _type;
			node._lastType = _lastType;
			node._created = _created;
			node._typeConnection = _typeConnection;			

			// For example, three int entries produce Int inputs Value 1 to Value 3 and an Int
			// output; a kind other than Int or Float throws.
			switch (_type) {				
				case EValueType.INT:
					for (int i = 0; i < _intValues.Count; i++)
						node.CreateInput (INPUT_VALUE_NAME+(i+1), "Int");
					
					node.CreateOutput (OUTPUT_RESULT_NAME, "Int");
					break;
				case EValueType.FLOAT:
					for (int i = 0; i < _floatValues.Count; i++)
						node.CreateInput (INPUT_VALUE_NAME+(i+1), "Float");
					
					node.CreateOutput (OUTPUT_RESULT_NAME, "Float");
					break;
				default:
					throw new ArgumentOutOfRangeException ();
			}

			node.NodeEnable();
			return node;
		}

		// Returns true only once per kind change, clearing _created and syncing _lastType. While a
		// duplicate is pending it clears _created without returning true.
		private bool HasTypeChanged()
		{
			if (_lastType != _type) {
				_created = false;
				_lastType = _type;
				return true;
			}
			
			if (_isBeingDuplicated) {
				_created = false;
			}

			return false;
		}
	
		// Connections are broken first, while the knobs are still listed. nodeKnobs, Outputs and
		// Inputs are then emptied together, so no list keeps a knob the others have dropped.
		private void RemoveConnections(){
			for(int i = 0; i < Inputs.Count; i++) {
				Inputs[i].RemoveConnection();
			}
			
			for(int i = 0; i < Outputs.Count; i++) {
				for(int j = 0; j < Outputs[i].connections.Count; j++) 
					Outputs[i].connections[j].RemoveConnection();
			}
			
			nodeKnobs.Clear();
			Outputs.Clear();
			Inputs.Clear();
		}


		private void UpdateInputsCount()
		{
		}

		protected override void NodeEnable()
		{
		}

		protected override void NodeGUI()
		{
		}

		private float Calculate( NodeCanvas canvas)
		{
			// Starts at 0, so an empty list gives a result of 0.
			var v = 0.0f;

			switch (_type) {				
				case EValueType.INT:
					for (int i = 0; i < _intValues.Count; i++){
						int value = GetInputValue<int>( Inputs[i], _intValues[i], canvas);
						// The first value seeds the result instead of being subtracted: 10, 3, 2
						// gives 10, then 7, then 5.
						if(i == 0){
							v = value;
							continue;
						}
						v -= value;
					}
					break;
				case EValueType.FLOAT:
					for (int i = 0; i < _floatValues.Count; i++){
						float value = GetInputValue<float>( Inputs[i], _floatValues[i], canvas);
						if(i == 0){
							v = value;
							continue;
						}
						v -= value;
					}
					break;
				default:
					throw new ArgumentOutOfRangeException ();
			}

			return v;
		}

		public override T GetValue<T>( int output, NodeCanvas canvas )
		{
			if( output != OUTPUT_RESULT_INDEX ) throw new NotExistingOutputException( this.GetID, output );
			switch (_type) {				
				case EValueType.INT:
					// The cast truncates toward zero; with whole-number inputs the float
					// difference is already integral.
					return this.CastValue<T>( (int) Calculate(canvas) );
				case EValueType.FLOAT:
					return this.CastValue<T>( Calculate(canvas) );
				default:
					throw new ArgumentOutOfRangeException ();
			}
		}
	}
}
