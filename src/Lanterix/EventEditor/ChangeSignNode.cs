using System;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using UnityEngine;
using EndGameCanvas = RG.Lanterix.EndGameEditor.EndGameCanvas;

namespace RG.Lanterix.EventEditor
{
	/// <summary>
	/// Negates an int or float input; the type kept in _type decides both the knob types and the
	/// arithmetic.
	/// </summary>
	[Node(false, "Calculation/Operations/Change Sign Node", new [] { typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(EndGameCanvas), typeof(ConditionEvent) })]
	public class ChangeSignNode : CalculationNode
	{
		// Saved canvases refer to the node by this ID, so changing it would break existing node
		// references.
		public const string ID = "GE_ChangeSignNode";
		public override string GetID => ID;

		//------------------------------
		//SERIALIZE FIELDS

		[SerializeField]
		private int _intValue;
		//The dynamic value of the node
		[SerializeField]
		private float _floatValue;
		//The dynamic value of the node
		[SerializeField]
		private EValueType _type;
		//The current type of the inputs of the node
		[SerializeField]
		private string _typeConnection = string.Empty;
		//The current type of the connected knob of the node
		[SerializeField]
		private EValueType _lastType;
		//The current type of the inputs of the node
		[SerializeField]
		private bool _created;
		//Checks if the inputs be created yet
		[NonSerialized]
		private bool _isBeingDuplicated;
		//Checks if the node is being duplicated

		private const string INPUT_VALUE_NAME = "Value ";
		private const string OUTPUT_RESULT_NAME = "Result";
		private const int OUTPUT_RESULT_INDEX = 0;
		private const int INPUT_VALUE_INDEX = 0;
		private const string NODE_NAME = "Change Sign";

		//------------------------------
		//METHODS

		public override Node Create(Vector2 pos)
		{
			ChangeSignNode node = CreateInstance<ChangeSignNode>();
			node.rect = new Rect(pos.x, pos.y, 150, 80);
			node.name = NODE_NAME;
			node.CreateInput(INPUT_VALUE_NAME, "Int");
			node.CreateOutput(OUTPUT_RESULT_NAME, "Int");
			// These fields are read from the node Create is called on, not from the new instance,
			// so a new node takes that node's stored values.
			node._intValue = _intValue;
			node._floatValue = _floatValue;
			// A new node always starts as INT, with _lastType equal to _type so HasTypeChanged
			// reports no change at first.
			node._type = EValueType.INT;
			node._lastType = EValueType.INT;
			node._isBeingDuplicated = false;
			return node;
		}

		public override Node Duplicate(Vector2 pos)
		{
			ChangeSignNode node = CreateInstance<ChangeSignNode>();
			node.rect = new Rect(rect.position.x + 20f, rect.position.y + 20f, rect.width, rect.height);
			node.name = NODE_NAME;
			// Marks the copy so that HasTypeChanged clears _created and lets the knobs be rebuilt.
			node._isBeingDuplicated = true;
			node._intValue = _intValue;
			node._floatValue = _floatValue;
			node._type = _type;
			node._lastType = _lastType;
			node._created = _created;
			node._typeConnection = _typeConnection;

			// The copy's knobs must match the copied type, or the input read in Calculate would
			// have the wrong knob type.
			switch (_type)
			{
				case EValueType.INT:
					node.CreateInput(INPUT_VALUE_NAME, "Int");
					node.CreateOutput(OUTPUT_RESULT_NAME, "Int");
					break;

				case EValueType.FLOAT:
					node.CreateInput(INPUT_VALUE_NAME, "Float");
					node.CreateOutput(OUTPUT_RESULT_NAME, "Float");
					break;

				default:
					// Only INT and FLOAT are handled; any other type throws here, in Calculate and
					// in GetValue.
					throw new ArgumentOutOfRangeException();
			}
			node.NodeEnable();
			return node;
		}

		//Returns if the type of the node has changed
		private bool HasTypeChanged()
		{
			// A type switch syncs _lastType and clears _created, so the next check reports no
			// change until _type moves again.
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
			Inputs[INPUT_VALUE_INDEX].RemoveConnection();
			// Only output 0 is walked, since this node has a single output.
			for (int i = 0; i < Outputs[OUTPUT_RESULT_INDEX].connections.Count; i++)
			{
				Outputs[OUTPUT_RESULT_INDEX].connections[i].RemoveConnection();
			}

			//Finally, update the nodes with the current input
			nodeKnobs.Clear();
			// The knob lists are cleared after the links are removed, so nothing is left pointing
			// at a cleared knob.
			Outputs.Clear();
			Inputs.Clear();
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
				{
					// When the input is not connected the stored _intValue is used, per the
					// existing note zero when unset; for example 5 gives -5.
					int input = GetInputValue(Inputs[INPUT_VALUE_INDEX], _intValue, canvas);

					// Negating int.MinValue overflows and stays int.MinValue.
					calculatedValue = input * -1;
					break;
				}
				case EValueType.FLOAT:
				{
					float input = GetInputValue(Inputs[INPUT_VALUE_INDEX], _floatValue, canvas);
					calculatedValue = input * -1;
					break;
				}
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

			//Retreive the value based on the type of the node
			switch (_type)
			{
				case EValueType.INT:
					// The int result goes through float, so ints above 2^24 in size can lose
					// precision before the cast back.
					return CastValue<T>((int)Calculate(canvas));

				case EValueType.FLOAT:
					return CastValue<T>(Calculate(canvas));

				default:
					throw new ArgumentOutOfRangeException();
			}
		}
	}
}
