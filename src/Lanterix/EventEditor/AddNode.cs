/*
 * Calculation node that sums a list of int or float values. Each value comes from its connected
 * input or, when that input is unconnected, from a stored default for that slot. Create builds a
 * node with two Int inputs, one Int result output and two zero defaults. Duplicate copies the
 * lists, type and flags, then rebuilds one input for each stored value of the active type, plus a
 * matching output. Reading output 0 runs Calculate, which walks the active list in step with
 * Inputs, so the list length and the input count must match.
 */
using System;
using System.Collections.Generic;
using NodeEditorFramework;
using RG.Lanterix.EventEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.GoalEditor;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    /// <summary>
    /// Registers the node under the Calculation/Operations/Add Node path for the listed canvas
    /// types.
    /// </summary>
    [NodeAttribute(false, "Calculation/Operations/Add Node", typeof(SurvivalEvent),typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent), typeof(EndGameCanvas), typeof(Goal),typeof(ConditionEvent))]
    public class AddNode : CalculationNode
    {
        /// <summary>
        /// Returned by GetID and put into the NotExistingOutputException message.
        /// </summary>
        public const string ID = "GE_AddNode";

        /// <summary>
        /// Defaults used while INT is active; index i pairs with Inputs[i] and is read only when
        /// that input is unconnected.
        /// </summary>
        [SerializeField]
        private List<int> _intValues;

        /// <summary>
        /// Float defaults, paired with Inputs by index in the same way while FLOAT is active.
        /// </summary>
        [SerializeField]
        private List<float> _floatValues;

        [SerializeField]
        private EValueType _type;

        /// <summary>
        /// The type last seen by HasTypeChanged; a difference from _type marks a switch.
        /// </summary>
        [SerializeField]
        private EValueType _lastType;

        [SerializeField]
        private bool _created;

        /// <summary>
        /// Not serialized, so a reloaded node starts false; only Duplicate sets it true, which
        /// makes HasTypeChanged clear _created.
        /// </summary>
        [NonSerialized]
        private bool _isBeingDuplicated;

        [SerializeField]
        private string _typeConnection = string.Empty;

        private const string INPUT_VALUE_NAME = "Value ";
        private const string OUTPUT_RESULT_NAME = "Result";
        /// <summary>
        /// The only output index GetValue accepts.
        /// </summary>
        private const int OUTPUT_RESULT_INDEX = 0;
        private const string NODE_NAME = "Add";


        public AddNode() { }



        public override string GetID
        {
            get { return ID; }
        }

        public override Node Create(Vector2 pos)
        {
            var node = CreateInstance<AddNode>();
            node.rect = new Rect(pos.x, pos.y, 150, 80);
            node.name = NODE_NAME;
            // Knob names are built by concatenation, so "Value " + 1 gives "Value 1".
            node.CreateInput(INPUT_VALUE_NAME + 1, "Int");
            node.CreateInput(INPUT_VALUE_NAME + 2, "Int");
            node.CreateOutput(OUTPUT_RESULT_NAME, "Int");
            // Each list gets two zeros to match the two inputs, so Calculate finds an Inputs[i]
            // for every index.
            node._intValues = new List<int>();
            node._intValues.Add(0);
            node._intValues.Add(0);
            node._floatValues = new List<float>();
            node._floatValues.Add(0);
            node._floatValues.Add(0);
            node._type = EValueType.INT;
            node._lastType = EValueType.INT;
            node._isBeingDuplicated = false;
            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            var node = CreateInstance<AddNode>();
            // The copy keeps this node's size and sits 20 units right and down of it, so a source
            // at (100, 50) gives (120, 70).
            node.rect = new Rect(rect.position.x + 20f, rect.position.y + 20f, rect.width, rect.height);
            node.name = NODE_NAME;

            node._isBeingDuplicated = true;

            // New lists, so editing the copy's defaults leaves this node's lists untouched.
            node._intValues = new List<int>(_intValues);
            node._floatValues = new List<float>(_floatValues);
            node._type = _type;
            node._lastType = _lastType;
            node._created = _created;
            node._typeConnection = _typeConnection;

            // Knobs come from the active list's length. A FLOAT node with three float defaults
            // gets inputs Value 1 to Value 3 of type Float, and any other enum value throws.
            switch (_type)
            {
                case EValueType.INT:
                    for (var i = 0; i < _intValues.Count; i++)
                    {
                        node.CreateInput(INPUT_VALUE_NAME + (i + 1), "Int");
                    }
                    node.CreateOutput(OUTPUT_RESULT_NAME, "Int");
                    break;
                case EValueType.FLOAT:
                    for (var i = 0; i < _floatValues.Count; i++)
                    {
                        node.CreateInput(INPUT_VALUE_NAME + (i + 1), "Float");
                    }
                    node.CreateOutput(OUTPUT_RESULT_NAME, "Float");
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            node.NodeEnable();
            return node;
        }


        /// <summary>
        /// Returns true once per switch: it syncs _lastType to _type and clears _created. Otherwise
        /// it returns false, and it also clears _created while the node is being duplicated.
        /// </summary>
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

        /// <summary>
        /// Detaches every input, then every connection held by each output, and only then empties
        /// the knob lists, so no other node is left linked to knobs this node drops.
        /// </summary>
        private void RemoveConnections()
        {
            for (var i = 0; i < Inputs.Count; i++)
            {
                Inputs[i].RemoveConnection();
            }

            for (int i = 0; i < Outputs.Count; i++)
            {
                for (int c = 0; c < Outputs[i].connections.Count; c++)
                {
                    Outputs[i].connections[c].RemoveConnection();
                }
            }

            nodeKnobs.Clear();
            Outputs.Clear();
            Inputs.Clear();
        }

        private void UpdateInputsCount()
        {
        }



        protected override void NodeEnable() { }

        protected override void NodeGUI() { }

        /// <summary>
        /// Sums into a float, so INT values are widened first. Two unconnected INT inputs with
        /// defaults 2 and 3 give 5.
        /// </summary>
        private float Calculate(NodeCanvas canvas)
        {
            float result = 0;

            switch (_type)
            {

                case EValueType.INT:
                    for (var i = 0; i < _intValues.Count; i++)
                    {
                        var value = GetInputValue<int>(Inputs[i], _intValues[i], canvas);
                        result += value;
                    }

                    break;

                case EValueType.FLOAT:
                    for (var i = 0; i < _floatValues.Count; i++)
                    {
                        var value = GetInputValue<float>(Inputs[i], _floatValues[i], canvas);
                        result += value;
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return result;
        }


        /// <summary>
        /// Only output 0 exists. The sum is boxed as int or float by the active type, and CastValue
        /// then casts it to T.
        /// </summary>
        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            if (output != OUTPUT_RESULT_INDEX)
            {
                throw new NotExistingOutputException(GetID, output);
            }


            switch (_type)
            {
                case EValueType.INT:
                    // Boxed as int, so T must be int. For example, GetValue<float> on an INT node
                    // fails the cast and throws MismatchedOutputTypeException.
                    return CastValue<T>((int)Calculate(canvas));
                case EValueType.FLOAT:
                    return CastValue<T>(Calculate(canvas));
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
