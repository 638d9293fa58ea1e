using System;
using NodeEditorFramework;
using UnityEngine;
using EndGameCanvas = RG.Lanterix.EndGameEditor.EndGameCanvas;

namespace RG.Lanterix.EventEditor
{
	/// <summary>
	/// Picks a random float between Min and Max, then rounds it down or up to steps of
	/// 1/_precision.
	/// </summary>
	[Node(false, "Calculation/Get Random Rounded Value Node", new [] { typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(EndGameCanvas), typeof(ConditionEvent) })]
	public class GetRandomRoundedValueNode : EventNode
	{
		// Saved canvases refer to the node by this ID, so changing it would break existing node
		// references.
		public const string ID = "GE_GetRandomRoundedValueNode";
		public override string GetID => ID;

		//------------------------------
		//SERIALIZE FIELDS

		[SerializeField]
		private float _minFloat;
		//The dynamic value of the node
		[SerializeField]
		private float _maxFloat;
		//The dynamic value of the node
		[SerializeField]
		private bool _floor;
		//Whether the float(s) should be floored to an integer value.
		[SerializeField]
		private int _precision;
		//The precision of the floor/ceil calculation (delimits the output decimal precision)
		[SerializeField]
		private string _typeConnection = string.Empty; //The current type of the connected knob of the node
		// _created records whether CreateInputs has already built the knobs.
		[SerializeField]
		private bool _created;
		//Checks if the inputs be created yet
		[NonSerialized]
		private bool _isBeingDuplicated;
		//Checks if the node is being duplicated

		//INPUTS
		private const string INPUT_MIN_NAME = "Min";
		private const string INPUT_MAX_NAME = "Max";
		private const string INPUT_FLOOR_NAME = "Floor";
		private const string INPUT_PRECISION_NAME = "Precision";
		private const int INPUT_MIN_INDEX = 0;
		private const int INPUT_MAX_INDEX = 1;
		private const int INPUT_FLOOR_INDEX = 2;
		// No Precision knob is ever created, so _precision comes only from the serialized field.
		private const int INPUT_PRECISION_INDEX = 3;
		//OUTPUTS
		private const string OUTPUT_RANDOM_NAME = "Random";
		private const int OUTPUT_RANDOM_INDEX = 0;
		//Node's name
		private const string NODE_NAME = "Get Random Rounded Value";

		//------------------------------
		//METHODS
		public override Node Create(Vector2 pos)
		{
			var node = CreateInstance<GetRandomRoundedValueNode>();
			node.rect = new Rect(pos.x, pos.y, 250, 200);
			node.name = NODE_NAME;
			node._isBeingDuplicated = false;
			node.CreateInput(INPUT_MIN_NAME, "Float");
			node.CreateInput(INPUT_MAX_NAME, "Float");
			node.CreateInput(INPUT_FLOOR_NAME, "Bool");
			node.CreateOutput(OUTPUT_RANDOM_NAME, "Float");
			return node;
		}

		public override Node Duplicate(Vector2 pos)
		{
			var node = CreateInstance<GetRandomRoundedValueNode>();
			// The copy is placed at pos rather than offset from this node.
			node.rect = new Rect(pos.x, pos.y, 250, 200);
			node.name = NODE_NAME;
			node._minFloat = _minFloat;
			node._maxFloat = _maxFloat;
			node._floor = _floor;
			node._precision = _precision;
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
			//If the node is being created by the duplicate, set all the inputs without deleting them
			if (_isBeingDuplicated)
			{
				// The flag is used once: it is reset here so later checks return false.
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
				// All knobs, including the Floor bool, take the single _typeConnection type.
				CreateInput(INPUT_MIN_NAME, _typeConnection);
				CreateInput(INPUT_MAX_NAME, _typeConnection);
				CreateInput(INPUT_FLOOR_NAME, _typeConnection);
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
			GetInputValue<float>(Inputs[INPUT_MIN_INDEX], ref _minFloat, canvas);
			GetInputValue<float>(Inputs[INPUT_MAX_INDEX], ref _maxFloat, canvas);
			GetInputValue<bool>(Inputs[INPUT_FLOOR_INDEX], ref _floor, canvas);

			// The float Range includes both ends; when min is greater than max the bounds are in
			// effect swapped.
			float result = UnityEngine.Random.Range(_minFloat, _maxFloat);
			int precision = _precision != 0 ? _precision : 1;
			if (_floor)
			{
				// With precision 10 and result 3.47, floor gives 3.4 and ceil gives 3.5; a
				// precision of 0 rounds to whole numbers.
				result = Mathf.Floor(result * precision) / precision;
			}
			else
			{
				result = Mathf.Ceil(result * precision) / precision;
			}
			return CastValue<T>(result);
		}
	}
}
