/*
 * A condition node that outputs whether input A is smaller than or equal to input B, comparing
 * either ints or floats depending on _type. Create adds the Result output before the A and B
 * inputs and starts in INT mode. GetValue calls Calculate, which reads both inputs into the fields
 * for the current type and compares them. Duplicate copies all comparison state and sets
 * _isBeingDuplicated. ShouldCreateInputs then reports a rebuild once after a duplication or a type
 * change.
 */
using NodeEditorFramework;
using RG.Lanterix.EventEditor;
using System;
using UnityEngine;

namespace RG.Lanterix.NodeEditor
{
    [NodeAttribute(false, "Condition Nodes/Smaller Or Equal Node", typeof(GoalEditor.Goal), typeof(EventEditor.SurvivalEvent), typeof(EventEditor.ReportEvent), typeof(EventEditor.SystemEvent), typeof(EventEditor.NodeFunction), typeof(SystemStatusEvent), typeof(EventEditor.ExpeditionEvent), typeof(EndGameEditor.EndGameCanvas), typeof(EventEditor.ConditionEvent))]
    public class SmallerOrEqualNode : ConditionNode
    {
        public const string ID = "PE_SmallerOrEqualNode";

        private const int INPUT_A_INDEX = 0;
        private const int INPUT_B_INDEX = 1;
        private const int OUTPUT_RESULT_INDEX = 0;

        private const string INPUT_A_NAME = "A";
        private const string INPUT_B_NAME = "B";
        private const string RESULT_OUTPUT_NAME = "Result";
        private const string NODE_NAME = "Smaller Or Equal";

        /// <summary>
        /// The separate int and float pairs keep the last operands for each mode, so switching
        /// _type does not overwrite the other mode's values.
        /// </summary>
        [SerializeField] private int _firstValueInt;
        [SerializeField] private int _secondValueInt;
        [SerializeField] private float _firstValueFloat;
        [SerializeField] private float _secondValueFloat;
        [SerializeField] private EValueType _type;
        /// <summary>
        /// This is compared against _type in ShouldCreateInputs to detect a type change since the
        /// last check.
        /// </summary>
        [SerializeField] private EValueType _lastType;
        [SerializeField] private bool _created;

        /// <summary>
        /// Because this is NonSerialized, the flag is not saved with the canvas and resets to false
        /// on reload.
        /// </summary>
        [NonSerialized] private bool _isBeingDuplicated = false;

        private string _typeConnection;

        public SmallerOrEqualNode()
        {
            _typeConnection = String.Empty;
        }

        public override string GetID { get { return ID; } }

        public override Node Create(Vector2 pos)
        {
            SmallerOrEqualNode node = CreateInstance<SmallerOrEqualNode>();

            node.rect = new Rect(pos.x, pos.y, 150, 85);
            node.name = NODE_NAME;

            // The output is added before the inputs, so Result is the first knob created, and A
            // and B become Inputs 0 and 1.
            node.CreateOutput(RESULT_OUTPUT_NAME, "Bool");

            node.CreateInput(INPUT_A_NAME, "Int");
            node.CreateInput(INPUT_B_NAME, "Int");

            // Both fields start equal, so ShouldCreateInputs does not report a type change for a
            // new node.
            node._type = EValueType.INT;
            node._lastType = EValueType.INT;

            node._isBeingDuplicated = false;

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // Unlike Create, this uses pos directly and adds only the output port here.
            SmallerOrEqualNode node = CreateInstance<SmallerOrEqualNode>();
            node.rect = new Rect(pos.x, pos.y, 150, 85);
            node.name = NODE_NAME;

            node._firstValueInt = _firstValueInt;
            node._secondValueInt = _secondValueInt;
            node._firstValueFloat = _firstValueFloat;
            node._secondValueFloat = _secondValueFloat;
            node._type = _type;
            node._lastType = _lastType;
            node._created = _created;
            node._isBeingDuplicated = true;

            node.CreateOutput(RESULT_OUTPUT_NAME, "Bool");
            node.NodeEnable();

            return node;
        }

        /// <summary>
        /// A type change is checked first: it resets _created, syncs _lastType and returns true.
        /// Otherwise a pending duplication clears its flag and returns true once. A later call with
        /// nothing changed returns false.
        /// </summary>
        private bool ShouldCreateInputs()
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
                _isBeingDuplicated = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Every input is disconnected first. Then all knobs after the first one created (the
        /// Result output in Create's order) are removed, and the Inputs list is emptied.
        /// </summary>
        private void RemoveConnections()
        {
            for (int i = 0; i < Inputs.Count; i++)
                Inputs[i].RemoveConnection();
            nodeKnobs.RemoveRange(1, nodeKnobs.Count - 1);
            Inputs.Clear();
        }

        private void CreateInputs()
        {
        }

        protected override void NodeEnable()
        {
        }

        protected override void NodeGUI()
        {
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            if (output != OUTPUT_RESULT_INDEX)
                throw new NotExistingOutputException(GetID, output);

            bool calculationResult = Calculate(canvas);

            // cast result to T type and return
            return CastValue<T>(calculationResult);
        }

        /// <summary>
        /// If _type is neither INT nor FLOAT, no input is read and the result stays false.
        /// </summary>
        private bool Calculate(NodeCanvas canvas)
        {
            bool result = false;
            switch (_type)
            {
                case EValueType.INT:
                    GetInputValue(Inputs[INPUT_A_INDEX], ref _firstValueInt, canvas);
                    GetInputValue(Inputs[INPUT_B_INDEX], ref _secondValueInt, canvas);
                    // For example, A = 3 and B = 3 gives true, and A = 4 and B = 3 gives false.
                    result = _firstValueInt <= _secondValueInt;
                    break;
                case EValueType.FLOAT:
                    GetInputValue(Inputs[INPUT_A_INDEX], ref _firstValueFloat, canvas);
                    GetInputValue(Inputs[INPUT_B_INDEX], ref _secondValueFloat, canvas);
                    // Floats are compared directly, so 2.5 against 2.4 gives false.
                    result = _firstValueFloat <= _secondValueFloat;
                    break;
                default:
                    break;
            }

            return result;
        }
    }
}
