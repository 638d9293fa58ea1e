using System;
using NodeEditorFramework;
using UnityEngine;
using EndGameCanvas = RG.Lanterix.EndGameEditor.EndGameCanvas;

namespace RG.Lanterix.EventEditor
{
	/// <summary>
	/// Picks a random int or float between Min and Max depending on _type.
	/// </summary>
	[Node(false, "Calculation/Get Random Value Node", new [] { typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(EndGameCanvas), typeof(ConditionEvent) })]
	public class GetRandomValueNode : EventNode
	{
		// Saved canvases refer to the node by this ID, so changing it would break existing node
		// references.
		public const string ID = "GE_GetRandomValueNode";
		public override string GetID => ID;

		//------------------------------
		//SERIALIZE FIELDS

		[SerializeField]
		private int _minInt;
		//The dynamic value of the node
		[SerializeField]
		private int _maxInt;
		//The dynamic value of the node
		[SerializeField]
		private float _minFloat;
		//The dynamic value of the node
		[SerializeField]
		private float _maxFloat;
		//The dynamic value of the node
		[SerializeField]
		private EValueType _type;
		//The current type of the inputs of the node
		[SerializeField]
		private string _typeConnection = string.Empty; //The current type of the connected knob of the node
		// _lastType keeps the type the knobs were last built for, so ShouldCreateInputs can spot a
		// change.
		[SerializeField]
		private EValueType _lastType;
		//The current type of the inputs of the node
		[SerializeField]
		private bool _created;
		//Checks if the inputs be created yet
		[NonSerialized]
		private bool _isBeingDuplicated;
		//Checks if the node is being duplicated

		//INPUTS
		private const string INPUT_MIN_NAME = "Min";
		private const string INPUT_MAX_NAME = "Max";
		private const int INPUT_MIN_INDEX = 0;
		private const int INPUT_MAX_INDEX = 1;
		//OUTPUTS
		private const string OUTPUT_RANDOM_NAME = "Random";
		private const int OUTPUT_RANDOM_INDEX = 0;
		//Node's name
		private const string NODE_NAME = "Get Random Value";

		//------------------------------
		//METHODS
		public override Node Create(Vector2 pos)
		{
			var node = CreateInstance<GetRandomValueNode>();
			node.rect = new Rect(pos.x, pos.y, 150, 80);
			node.name = NODE_NAME;
			node._type = EValueType.INT;
			node._lastType = EValueType.INT;
			node._isBeingDuplicated = false;
			node.CreateInput(INPUT_MIN_NAME, "Int");
			node.CreateInput(INPUT_MAX_NAME, "Int");
			node.CreateOutput(OUTPUT_RANDOM_NAME, "Int");
			return node;
		}

		public override Node Duplicate(Vector2 pos)
		{
			var node = CreateInstance<GetRandomValueNode>();
			// The copy is placed at pos rather than offset from this node.
			node.rect = new Rect(pos.x, pos.y, 150, 80);
			node.name = NODE_NAME;
			node._minInt = _minInt;
			node._maxInt = _maxInt;
			node._minFloat = _minFloat;
			node._maxFloat = _maxFloat;
			node._type = _type;
			node._lastType = _lastType;
			node._created = _created;
			node._isBeingDuplicated = true;
			node._typeConnection = _typeConnection;
			node.NodeEnable();
			return node;
		}

		protected override void NodeEnable()
		{
		}

		//Returns if the inputs havent been created yet
		private bool ShouldCreateInputs()
		{
			// A type change takes priority over the duplicate flag and leaves that flag set for
			// the next call.
			if (_lastType != _type)
			{
				_created = false;
				_lastType = _type;
				return true;
			}
			//If the node is being created by the duplicate, set all the inputs without deleting them
			if (_isBeingDuplicated)
			{
				_isBeingDuplicated = false;
				_created = false;
				return true;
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

		//Create the inputs fo the node
		private void CreateInputs()
		{
			RemoveConnections();
			//Update the properties of the inputs created
			SetProperties();

			//Check if the node was just created and set the inputs.
			if (!_created)
			{
				// Min, Max and the output all take the single _typeConnection type.
				CreateInput(INPUT_MIN_NAME, _typeConnection);
				CreateInput(INPUT_MAX_NAME, _typeConnection);
				CreateOutput(OUTPUT_RANDOM_NAME, _typeConnection);
				_created = true;
			}
		}

		private void SetProperties()
		{
		}

		protected override void NodeGUI()
		{
		}

		public override T GetValue<T>(int output, NodeCanvas canvas)
		{
			//Get the value of the input nodes
			//(If the conection is False the value is zero)
			switch (_type)
			{
				case EValueType.INT:
					// A connected input overwrites the stored min or max field, so the last value
					// read stays on the node.
					GetInputValue(Inputs[INPUT_MIN_INDEX], ref _minInt, canvas);
					GetInputValue(Inputs[INPUT_MAX_INDEX], ref _maxInt, canvas);
					// The int Range excludes max: Range(1, 4) returns 1, 2 or 3, and equal bounds
					// return min.
					int intResult = UnityEngine.Random.Range(_minInt, _maxInt);
					return CastValue<T>(intResult);

				case EValueType.FLOAT:
					GetInputValue(Inputs[INPUT_MIN_INDEX], ref _minFloat, canvas);
					GetInputValue(Inputs[INPUT_MAX_INDEX], ref _maxFloat, canvas);
					// The float Range includes both ends.
					float floatResult = UnityEngine.Random.Range(_minFloat, _maxFloat);
					return CastValue<T>(floatResult);

				default:
					throw new ArgumentOutOfRangeException();
			}
		}
	}
}
