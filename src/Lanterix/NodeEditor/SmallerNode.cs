/*
 * Condition node that tests whether input A is strictly smaller than input B, as ints or floats
 * depending on _type. GetValue validates the output index and calls Calculate. Calculate reads
 * both inputs into the serialized pair for the current type and compares them, so the last values
 * read stay on the node. Create starts in INT mode with the output and two int inputs. Duplicate
 * copies the pairs and type state and flags the copy, so ShouldCreateInputs returns true exactly
 * once for it. RemoveConnections drops all inputs while keeping the output knob.
 */
using NodeEditorFramework;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.EventEditor;
using RG.Lanterix.GoalEditor;
using UnityEngine;

namespace RG.Lanterix.NodeEditor
{
    [Node(false, CONDITION_NODE_PATH + "Smaller Node", new System.Type[]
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
    public class SmallerNode : ConditionNode
    {
        #region constant

        public const string ID = "PE_SmallerNode";

        #endregion constant

        #region field

        [SerializeField] private int _firstValueInt;
        [SerializeField] private int _secondValueInt;

        [SerializeField] private float _firstValueFloat;
        [SerializeField] private float _secondValueFloat;

        // Picks which pair Calculate reads and compares.
        [SerializeField] private EValueType _type;
        // The type recorded at the previous ShouldCreateInputs call.
        [SerializeField] private EValueType _lastType;
        [SerializeField] private bool _created;

        // Marked NonSerialized, so it is false after a reload. Only Duplicate sets it, and
        // ShouldCreateInputs clears it.
        [System.NonSerialized] private bool _isBeingDuplicated;

        private const int INPUT_A_INDEX = 0;
        private const int INPUT_B_INDEX = 1;
        private const int OUTPUT_RESULT_INDEX = 0;
        private const string INPUT_A_NAME = "A";
        private const string INPUT_B_NAME = "B";
        private const string RESULT_OUTPUT_NAME = "Result";
        private const string NODE_NAME = "Smaller";

        private string _typeConnection = string.Empty;

        #endregion field

        #region IEventNode

        public override string GetID { get { return ID; } }

        #endregion IEventNode

        #region NodeEditorFramework

        public override Node Create(Vector2 pos)
        {
            SmallerNode node = CreateInstance<SmallerNode>();
            node.rect = new Rect(pos.x,
                           pos.y,
                           150,
                           85);
            node.name = NODE_NAME;

            // Added before the inputs, so this output is the first knob, the one that
            // RemoveConnections keeps.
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
            // Unlike Create, this puts the copy exactly at pos and creates only the result output,
            // after the fields are copied.
            SmallerNode node = CreateInstance<SmallerNode>();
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

        // Signals an input rebuild and clears _created on both paths. A type switch, such as FLOAT
        // to INT, updates _lastType and returns true, and later calls return false. A duplicated
        // node returns true once and clears its flag.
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

        private void RemoveConnections()
        {
            for (int i = 0; i < Inputs.Count; i++)
            {
                // Disconnects every input before the knob lists are trimmed.
                Inputs[i].RemoveConnection();
            }

            // Keeps the first knob, the result output, and removes every knob after it.
            nodeKnobs.RemoveRange(1, nodeKnobs.Count - 1);
            Inputs.Clear();
        }

        protected override void NodeEnable()
        {
        }

        private void CreateInputs()
        {
        }

        protected override void NodeGUI()
        {
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            if (output != OUTPUT_RESULT_INDEX)
            {
                throw new NodeEditor.NotExistingOutputException(GetID, output);
            }

            bool value = Calculate(canvas);

            return CastValue<T>(value);
        }

        private bool Calculate(NodeCanvas canvas)
        {
            bool result = false;

            // Only INT and FLOAT are compared, and any other type gives false.
            switch (_type)
            {
                case EValueType.INT:
                    GetInputValue<int>(Inputs[INPUT_A_INDEX], ref _firstValueInt, canvas);
                    GetInputValue<int>(Inputs[INPUT_B_INDEX], ref _secondValueInt, canvas);

                    // For example, 2 < 3 gives true and 3 < 3 gives false.
                    result = _firstValueInt < _secondValueInt;
                    break;

                case EValueType.FLOAT:
                    GetInputValue<float>(Inputs[INPUT_A_INDEX], ref _firstValueFloat, canvas);
                    GetInputValue<float>(Inputs[INPUT_B_INDEX], ref _secondValueFloat, canvas);

                    // A NaN on either side makes this comparison false.
                    result = _firstValueFloat < _secondValueFloat;
                    break;
            }

            return result;
        }

        #endregion NodeEditorFramework
    }
}
