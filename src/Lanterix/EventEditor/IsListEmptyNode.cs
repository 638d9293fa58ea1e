/*
 * Condition node that reports whether the list arriving on its single input is empty. Create
 * builds the node with one list input and one bool output. Duplicate makes an offset copy.
 * GetValue reads the input again each time the output is requested, so the result follows whatever
 * the connected node supplies at that moment.
 */
using System.Collections;
using NodeEditorFramework;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.GoalEditor;
using RG.Lanterix.NodeEditor;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(false, CONDITION_NODE_PATH + "Is List Empty Node", new System.Type[]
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
    public class IsListEmptyNode : ConditionNode
    {
        #region constant

        public const string ID = "PE_IsListEmptyNode";

        #endregion constant

        #region field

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
            IsListEmptyNode node = CreateInstance<IsListEmptyNode>();
            // A fixed 150 x 70 rectangle is enough for one input row and one output row.
            node.rect = new Rect(pos.x,
                                 pos.y,
                                 150,
                                 70);
            node.name = "Is List Empty";

            node.CreateInput("List", ListConnection.ID);

            node.CreateOutput("Result", BOOL_CONNECTION);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The copy is placed at this node's position, offset by (20, 20).
            IsListEmptyNode node = (IsListEmptyNode)Create(rect.position + new Vector2(20, 20));
            node._value = _value;
            return node;
        }

        protected override void NodeGUI()
        {
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            if (output != OUTPUT_RESULT_INDEX)
            {
                // Only output 0 exists, so any other index throws instead of returning a default.
                throw new NodeEditor.NotExistingOutputException(GetID, output);
            }
            IList list = GetInputValue<IList>(Inputs[INPUT_VALUE_INDEX], canvas);
            // A null list counts as empty, so a null list and a list with Count 0 both give true,
            // and a list of 3 items gives false. The || stops before Count is read on null.
            return CastValue<T>(list == null || list.Count == 0);
        }

        #endregion NodeEditorFramework
    }
}
