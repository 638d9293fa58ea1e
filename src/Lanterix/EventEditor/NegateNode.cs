/*
 * Condition node that inverts a bool. It has one bool input and one bool output. GetValue pulls
 * the input into the serialized _value field and returns its negation, so the last value read
 * stays stored on the node and Duplicate carries it over.
 */
using NodeEditorFramework;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.NodeEditor;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(false, CONDITION_NODE_PATH + "Negate Node", new System.Type[]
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
    public class NegateNode : ConditionNode
    {
        #region constant

        public const string ID = "PE_NegateNode";

        #endregion constant

        #region field

        // Passed by ref to GetInputValue, so whatever that call leaves here is the value that gets
        // negated.
        [SerializeField] private bool _value;

        private const int INPUT_VALUE_INDEX = 0;
        private const int OUTPUT_RESULT_INDEX = 0;

        #endregion field

        #region IEventNode

        public override string GetID { get { return ID; } }

        #endregion IEventNode

        #region NodeEditorFramework

        public override Node Create(Vector2 pos)
        {
            NegateNode node = CreateInstance<NegateNode>();
            node.rect = new Rect(pos.x,
                                 pos.y,
                                 100,
                                 70);
            node.name = "Negate";

            node.CreateInput("Value", BOOL_CONNECTION);

            node.CreateOutput("Result", BOOL_CONNECTION);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The copy sits at this node's position offset by (20, 20) and keeps the stored value.
            NegateNode node = (NegateNode)Create(rect.position + new Vector2(20, 20));
            node._value = _value;
            return node;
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
                throw new NodeEditor.NotExistingOutputException(GetID, output);
            }
            // Reads into the field rather than a local, so the node keeps the value between
            // evaluations.
            GetInputValue<bool>(Inputs[INPUT_VALUE_INDEX], ref _value, canvas);

            // An input of true gives false, and an input of false gives true.
            return CastValue<T>(!_value);
        }

        #endregion NodeEditorFramework
    }
}
