/*
 * Condition node that ORs bool inputs named by letter. Create gives inputs A and B plus a result
 * output, and _values holds one stored bool per input. Duplicate rebuilds the copy's extra inputs
 * from the length of _values. GetValue delegates to Calculate, which walks the inputs in order and
 * stops at the first true one.
 */
using System.Collections.Generic;
using NodeEditorFramework;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.EventEditor;
using RG.Lanterix.GoalEditor;
using UnityEngine;

namespace RG.Lanterix.NodeEditor
{
    [Node(false, CONDITION_NODE_PATH + "Or Node", new System.Type[]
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
    public class OrNode : ConditionNode
    {
        #region constant

        public const string ID = "PE_OrNode";

        #endregion constant

        #region field

        // Letters used as input names, indexed by input position, so 0 gives "A" and 2 gives "C".
        // The constructor fills it with 26 letters, so names exist for at most 26 inputs.
        private readonly char[] _alphabet;

        // Holds one entry per input, passed alongside that input to GetInputValue in Calculate.
        // Create starts it with two false entries.
        [SerializeField] private List<bool> _values;

        private const int OUTPUT_RESULT_INDEX = 0;
        private const string RESULT_OUTPUT_NAME = "Result";

        #endregion field

        #region constructors

        public OrNode()
        {
            _alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray();
        }

        #endregion constructors

        #region IEventNode

        public override string GetID { get { return ID; } }

        #endregion IEventNode

        #region NodeEditorFramework

        public override Node Create(Vector2 pos)
        {
            OrNode node = CreateInstance<OrNode>();
            node.rect = new Rect(pos.x,
                                 pos.y,
                                 100,
                                 85);
            node.name = "Or";

            node.CreateInput("A", BOOL_CONNECTION);
            node.CreateInput("B", BOOL_CONNECTION);
            node.CreateOutput(RESULT_OUTPUT_NAME, BOOL_CONNECTION);

            // Two entries, one each for inputs A and B.
            node._values = new List<bool>() { false, false };
            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            OrNode node = (OrNode)Create(rect.position + new Vector2(20, 20));

            // Uses a new list so the copy does not share entries with the source.
            node._values = new List<bool>(_values);

            // Create already made A and B, so extra inputs start at index 2. For example, four
            // stored values add "C" and "D".
            for (int i = 2; i < _values.Count; i++)
            {
                node.CreateInput(_alphabet[i].ToString(), BOOL_CONNECTION);
            }

            // The copy is moved to this node's x and y, replacing Create's offset. Its height is
            // 45 plus 20 per input of this node, so 4 inputs give 125.
            node.rect = new Rect(rect.x,
                     rect.y,
                     100,
                     45 + 20 * Inputs.Count);

            return node;
        }

        protected override void NodeEnable()
        {

        }

        protected override void NodeGUI()
        {
        }

        private void UpdateInputsCount()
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
            // Returns true at the first input that reads true, so later inputs are not read.
            // Returns false if none reads true.
            for (int i = 0; i < Inputs.Count - 1; i++)
            {
                if (GetInputValue(Inputs[i], _values[i], canvas))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion NodeEditorFramework
    }
}
