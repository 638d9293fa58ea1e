using System;
using System.Collections.Generic;
using EndGameCanvas = RG.Lanterix.EndGameEditor.EndGameCanvas;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
	/// <summary>
	/// Divides the first input by each later input in turn; the output is always Float, whatever
	/// the input type.
	/// </summary>
	[Node(false, "Calculation/Operations/Divide Node", new [] { typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(EndGameCanvas), typeof(ConditionEvent) })]
	public class DivideNode : CalculationNode
	{
		// Saved canvases refer to the node by this ID, so changing it would break existing node
		// references.
		public const string ID = "GE_DivideNode";
		public override string GetID => ID;

		//------------------------------
		//SERIALIZE FIELDS

		//The dynamic values of the node
		[SerializeField] private List<int> _intValues;
		// Each list holds one fallback value per input knob and is indexed in step with Inputs, so
		// their lengths must match.
		[SerializeField] private List<float> _floatValues;

		//The current type of the inputs of the node
		[SerializeField] private EValueType _type;

		//The current type of the connected knob of the node
		[SerializeField] private string _typeConnection = string.Empty;

		//The current type of the inputs of the node
		[SerializeField] private EValueType _lastType;

		//Checks if the inputs be created yet
		[SerializeField] private bool _created;

		//Checks if the node is being duplicated
		[NonSerialized] private bool _isBeingDuplicated;

		//INPUT
		private const string INPUT_VALUE_NAME = "Value ";
		// OUTPUT
		private const string OUTPUT_RESULT_NAME = "Result";
		private const int OUTPUT_RESULT_INDEX = 0;

		//Node's name
		private const string NODE_NAME = "Divide";

		//------------------------------
		//METHODS
		public override Node Create(Vector2 pos)
		{
			var node = CreateInstance<DivideNode>();
			node.rect = new Rect(pos.x, pos.y, 150, 80);
			node.name = NODE_NAME;
			// The knobs are named "Value 1" and "Value 2"; Duplicate rebuilds the same names from
			// the list length.
			node.CreateInput(INPUT_VALUE_NAME + 1, "Int");
			node.CreateInput(INPUT_VALUE_NAME + 2, "Int");
			node.CreateOutput(OUTPUT_RESULT_NAME, "Float");

			// Two zero entries match the two inputs Calculate walks by index.
			node._intValues = new List<int>();
			node._intValues.Add(0);
			node._intValues.Add(0);
			node._floatValues = new List<float>();
			node._floatValues.Add(0f);
			node._floatValues.Add(0f);
			node._type = EValueType.INT;
			node._lastType = EValueType.INT;
			node._isBeingDuplicated = false;
			return node;
		}

		public override Node Duplicate(Vector2 pos)
		{
			var node = CreateInstance<DivideNode>();
			node.rect = new Rect(rect.position.x + 20f, rect.position.y + 20f, rect.width, rect.height);
			node.name = NODE_NAME;
			node._isBeingDuplicated = true;
			// The lists are copied so the copy and the original do not share fallback values.
			node._intValues = new List<int>(_intValues);
			node._floatValues = new List<float>(_floatValues);
			node._type = _type;
			node._lastType = _lastType;
			node._created = _created;
			node._typeConnection = _typeConnection;

			switch (_type)
			{
				case EValueType.INT:

					// One input is made per stored value, so the knob count follows the list
					// length of the current type.
					for (int i = 0; i < _intValues.Count; i++)
					{
						node.CreateInput(INPUT_VALUE_NAME + (i + 1), "Int");
					}
					break;

				case EValueType.FLOAT:

					for (int i = 0; i < _floatValues.Count; i++)
					{
						node.CreateInput(INPUT_VALUE_NAME + (i + 1), "Float");
					}
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
			node.NodeEnable();

			// The output is added after the inputs, matching the order Create uses.
			node.CreateOutput(OUTPUT_RESULT_NAME, "Float");
			return node;
		}

		//Returns if the type of the node has changed
		private bool HasTypeChanged()
		{
			if (_lastType != _type)
			{
				_created = false;
				_lastType = _type;
				return true;
			}
			if (_isBeingDuplicated)
			{
				_created = false;
			}
			return false;
		}

		//Removes the current connections of the inputs and the output
		private void RemoveConnections()
		{
			//Remove every existing connection to the IO ports
			for (int i = 0; i < Inputs.Count; i++)
			{
				Inputs[i].RemoveConnection();
			}
			for (int i = 0; i < Outputs.Count; i++)
			{
				for (int j = 0; j < Outputs[i].connections.Count; j++)
				{
					Outputs[i].connections[j].RemoveConnection();
				}
			}

			//Finally, update the nodes with the current input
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

		private float Calculate(NodeCanvas canvas)
		{
			float calculatedValue = 0f;

			//Get the value of the input nodes
			//(If the conection is False the value is zero)
			switch (_type)
			{
				case EValueType.INT:
					for (int i = 0; i < _intValues.Count; i++)
					{
						int input = GetInputValue(Inputs[i], _intValues[i], canvas);
						// Example with inputs 12, 3, 2: 12 / 3 = 4, then 4 / 2 = 2.
						if (i == 0)
						{
							// With a single input, the result is just that input.
							calculatedValue = (float)input;
						}
						else if (i != (_intValues.Count - 1) || input != 0)
						{
							calculatedValue /= (float)input;
						}
					}
					break;
				case EValueType.FLOAT:
					for (int i = 0; i < _floatValues.Count; i++)
					{
						float input = GetInputValue(Inputs[i], _floatValues[i], canvas);
						if (i == 0)
						{
							calculatedValue = input;
						}
						else if (i != (_floatValues.Count - 1) || input != 0)
						{
							calculatedValue /= (float)input;
						}
					}
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
			return calculatedValue;
		}

		public override T GetValue<T>(int output, NodeCanvas canvas)
		{
			//Checks the node is calling the current output
			if (output != OUTPUT_RESULT_INDEX)
				throw new NotExistingOutputException(GetID, output);

			// The float result is passed as is; any rounding to int is left to CastValue.
			return CastValue<T>(Calculate(canvas));
		}

	}
}
