/*
 * Condition node that reports whether two values of one selected type differ. _type picks INT,
 * FLOAT, STRING or BOOL. GetValue reads both inputs into the matching pair of serialized fields
 * and compares them, so each type keeps its own last-read pair and the other pairs stay as they
 * were. Create starts in INT mode with two int inputs. Duplicate copies every pair and all type
 * state, then marks the copy as being duplicated. HasTypeChanged and RemoveConnections use
 * _lastType, _created and the input knobs to track a type switch and strip the inputs.
 */
using System;
using NodeEditorFramework;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.NodeEditor;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(false, CONDITION_NODE_PATH + "Not Equal Node", new System.Type[]
    {
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent),
        typeof(EndGameCanvas),
        typeof(ConditionEvent)
    })]
    public class NotEqualNode : ConditionNode
    {
        #region constant

        public const string ID = "PE_NotEqualNode";

        #endregion constant

        #region fields

        // There is one pair of fields per supported type, and GetValue fills only the pair
        // selected by _type.
        [SerializeField] private bool _boolValue1;
        [SerializeField] private bool _boolValue2;

        [SerializeField] private int _intValue1;
        [SerializeField] private int _intValue2;

        [SerializeField] private string _stringValue1;
        [SerializeField] private string _stringValue2;

        [SerializeField] private float _floatValue1;
        [SerializeField] private float _floatValue2;

        // Chooses which pair is read and how it is compared.
        [SerializeField] private EValueType _type;
        // Cleared by HasTypeChanged whenever a type switch or a duplication is seen.
        [SerializeField] private bool _created;
        // Holds the type seen at the previous HasTypeChanged check, so that method can compare it
        // with _type.
        [SerializeField] private EValueType _lastType;

        // Marked NonSerialized, so it is false after a reload. It is set true only on a copy made
        // by Duplicate.
        [System.NonSerialized] private bool _isBeingDuplicated;

        // Connection names here

        private const string FIRST_NODE_INPUT_NAME = "Value 1";

        private const string SECOND_NODE_INPUT_NAME = "Value 2";

        private const string OUTPUT_NAME = "Output";

        private const int OUTPUT_INDEX = 0;

        private const int INPUT_FIRST_INDEX = 0;

        private const int INPUT_SECOND_INDEX = 1;

        #endregion fields

        #region IEventNode

        public override string GetID { get { return ID; } }

        #endregion IEventNode

        #region NodeEditorFramework

        public override Node Create(Vector2 pos)
        {
            NotEqualNode node = CreateInstance<NotEqualNode>();
            node.rect = new Rect(pos.x,
                                 pos.y,
                                 150,
                                 130);
            node.name = "Not Equal";

            // Both trackers start equal, so the first HasTypeChanged call reports no change.
            node._type = EValueType.INT;
            node._lastType = EValueType.INT;

            // The output is added before the inputs, so it is the first knob, the one
            // RemoveConnections keeps.
            node.CreateOutput(OUTPUT_NAME, BOOL_CONNECTION);
            node.CreateInput(FIRST_NODE_INPUT_NAME, INT_CONNECTION);
            node.CreateInput(SECOND_NODE_INPUT_NAME, INT_CONNECTION);

            node._isBeingDuplicated = false;

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            NotEqualNode node = (NotEqualNode)Create(rect.position + new Vector2(20, 20));

            node._isBeingDuplicated = true;

            node._boolValue1 = _boolValue1;
            node._boolValue2 = _boolValue2;

            node._floatValue1 = _floatValue1;
            node._floatValue2 = _floatValue2;

            node._stringValue1 = _stringValue1;
            node._stringValue2 = _stringValue2;

            node._intValue1 = _intValue1;
            node._intValue2 = _intValue2;

            node._type = _type;
            node._created = _created;
            node._lastType = _lastType;

            return node;
        }

        // Reports a type switch once. For example, with _lastType INT and _type STRING it clears
        // _created, sets _lastType to STRING and returns true, and a second call returns false. On
        // a duplicated node with no switch it clears _created but still returns false, and it
        // leaves the duplication flag set.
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

        private void RemoveConnections()
        {
            // Each input is hidden from the layout and then disconnected. Multi-inputs go through
            // their own RemoveConnection.
            for (int i = 0; i < Inputs.Count; i++)
            {
                Inputs[i].HideLayout();

                if (Inputs[i] is NodeMultiInput)
                {
                    ((NodeMultiInput)Inputs[i]).RemoveConnection();
                }
                else
                {
                    Inputs[i].RemoveConnection();
                }
            }

            // Keeps only the first knob, the output added first in Create, then empties Inputs so
            // inputs for another type can be added.
            nodeKnobs.RemoveRange(1, nodeKnobs.Count - 1);
            Inputs.Clear();
        }

        protected override void NodeEnable()
        {
        }

        protected override void NodeGUI()
        {
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            if (output != OUTPUT_INDEX)
            {
                throw new NodeEditor.NotExistingOutputException(GetID, output);
            }

            bool value = false;

            // Any _type outside these four cases leaves value false.
            switch (_type)
            {
                case EValueType.INT:
                    GetInputValue<int>(Inputs[INPUT_FIRST_INDEX], ref _intValue1, canvas);
                    GetInputValue<int>(Inputs[INPUT_SECOND_INDEX], ref _intValue2, canvas);

                    // For example, 2 and 5 give true, and 4 and 4 give false.
                    value = _intValue1 != _intValue2;
                    break;

                case EValueType.FLOAT:
                    GetInputValue<float>(Inputs[INPUT_FIRST_INDEX], ref _floatValue1, canvas);
                    GetInputValue<float>(Inputs[INPUT_SECOND_INDEX], ref _floatValue2, canvas);

                    // Unlike ==, float.Equals treats NaN as equal to NaN, so two NaN inputs give
                    // false here.
                    value = !_floatValue1.Equals(_floatValue2);
                    break;

                case EValueType.STRING:
                    GetInputValue<string>(Inputs[INPUT_FIRST_INDEX], ref _stringValue1, canvas);
                    GetInputValue<string>(Inputs[INPUT_SECOND_INDEX], ref _stringValue2, canvas);

                    // string.Equals compares ordinally and is case-sensitive, so "a" against "A"
                    // gives true.
                    value = !_stringValue1.Equals(_stringValue2);
                    break;

                case EValueType.BOOL:
                    GetInputValue<bool>(Inputs[INPUT_FIRST_INDEX], ref _boolValue1, canvas);
                    GetInputValue<bool>(Inputs[INPUT_SECOND_INDEX], ref _boolValue2, canvas);

                    value = _boolValue1 != _boolValue2;
                    break;
            }

            return CastValue<T>(value);
        }

        #endregion NodeEditorFramework
    }
}
