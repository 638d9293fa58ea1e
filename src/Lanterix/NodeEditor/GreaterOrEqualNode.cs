/*
 * Condition node that tests whether input A is greater than or equal to input B, as ints or floats
 * depending on _type. GetValue checks the output index and hands off to Calculate. Calculate reads
 * both inputs into the serialized field pair for the current type and compares them. Create starts
 * in INT mode with the output and two int inputs. Duplicate copies the values and type state, then
 * flags the copy so ShouldCreateInputs reports true once. RemoveConnections disconnects and clears
 * every input while keeping the first knob.
 */
using NodeEditorFramework;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.EventEditor;
using RG.Lanterix.GoalEditor;
using UnityEngine;

namespace RG.Lanterix.NodeEditor
{
    [Node(false, CONDITION_NODE_PATH + "Greater Or Equal Node", new System.Type[]
    {
        typeof(Goal),
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent),
        typeof(EndGameCanvas),
        typeof(ConditionEvent)
    })]
    public class GreaterOrEqualNode : ConditionNode
    {
        #region constant

        public const string ID = "PE_GreaterOrEqualNode";

        #endregion constant

        #region field

        [SerializeField] private int _firstValueInt;
        [SerializeField] private int _secondValueInt;

        [SerializeField] private float _firstValueFloat;
        [SerializeField] private float _secondValueFloat;

        // Selects the int pair or the float pair in Calculate.
        [SerializeField] private EValueType _type;
        // The type seen at the last ShouldCreateInputs check.
        [SerializeField] private EValueType _lastType;
        [SerializeField] private bool _created;

        // Marked NonSerialized. It is a one-shot flag set on a copy by Duplicate and consumed by
        // ShouldCreateInputs.
        [System.NonSerialized] private bool _isBeingDuplicated;

        private const int INPUT_A_INDEX = 0;
        private const int INPUT_B_INDEX = 1;
        private const int OUTPUT_RESULT_INDEX = 0;
        private const string INPUT_A_NAME = "A";
        private const string INPUT_B_NAME = "B";
        private const string RESULT_OUTPUT_NAME = "Result";
        private const string NODE_NAME = "Greater or Equal";

        private string _typeConnection = string.Empty;

        #endregion field

        #region IEventNode

        public override string GetID { get { return ID; } }

        #endregion IEventNode

        #region NodeEditorFramework

        public override Node Create(Vector2 pos)
        {
            GreaterOrEqualNode node = CreateInstance<GreaterOrEqualNode>();
            node.rect = new Rect(pos.x,
                           pos.y,
                           150,
                           85);
            node.name = NODE_NAME;

            // The output is created first, so it is the knob that RemoveConnections keeps.
            node.CreateOutput(RESULT_OUTPUT_NAME, BOOL_CONNECTION);
            node.CreateInput(INPUT_A_NAME, INT_CONNECTION);
            node.CreateInput(INPUT_B_NAME, INT_CONNECTION);

            node._type = EValueType.INT;
            node._lastType = EValueType.INT;

            node._isBeingDuplicated = false;

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // Unlike Create, this places the copy exactly at pos and adds only the result output,
            // after the fields are copied.
            GreaterOrEqualNode node = CreateInstance<GreaterOrEqualNode>();
            node.rect = new Rect(pos.x,
                           pos.y,
                           150,
                           85);
            node.name = NODE_NAME;

            node._firstValueInt = _firstValueInt;
            node._secondValueInt = _secondValueInt;

            node._firstValueFloat = _firstValueFloat;
            node._secondValueFloat = _secondValueFloat;

            node._type = _type;
            node._lastType = _lastType;
            node._created = _created;

            node._isBeingDuplicated = true;

            node.CreateOutput(RESULT_OUTPUT_NAME, BOOL_CONNECTION);

            node.NodeEnable();

            return node;
        }

        // Returns true when the inputs need rebuilding, and both paths clear _created. After a
        // type switch, such as INT to FLOAT, it records FLOAT as _lastType. After a duplication it
        // clears the flag so that the next call returns false.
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

        private void CreateInputs()
        {
        }

        private void RemoveConnections()
        {
            for (int i = 0; i < Inputs.Count; i++)
            {
                // Disconnects each input before the knob lists are trimmed.
                Inputs[i].RemoveConnection();
            }

            // Keeps the first knob, the result output, and drops the inputs after it.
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
            if (output != OUTPUT_RESULT_INDEX)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            bool value = Calculate(canvas);

            return CastValue<T>(value);
        }

        private bool Calculate(NodeCanvas canvas)
        {
            bool result = false;

            // Only INT and FLOAT are compared, and any other type returns false.
            switch (_type)
            {
                case EValueType.INT:
                    GetInputValue<int>(Inputs[INPUT_A_INDEX], ref _firstValueInt, canvas);
                    GetInputValue<int>(Inputs[INPUT_B_INDEX], ref _secondValueInt, canvas);

                    // For example, 3 >= 3 gives true and 2 >= 3 gives false.
                    result = _firstValueInt >= _secondValueInt;
                    break;

                case EValueType.FLOAT:
                    GetInputValue<float>(Inputs[INPUT_A_INDEX], ref _firstValueFloat, canvas);
                    GetInputValue<float>(Inputs[INPUT_B_INDEX], ref _secondValueFloat, canvas);

                    // A NaN on either side makes this comparison false.
                    result = _firstValueFloat >= _secondValueFloat;
                    break;
            }

            return result;
        }

        #endregion NodeEditorFramework
    }
}
