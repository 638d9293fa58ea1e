/*
 * Flow node for condition event canvases that writes a bool into the canvas's Result. It has a
 * multi-input flow knob at index 0 and a bool input at index 1. Execute reads the bool into a
 * serialized field and copies it onto the ConditionEvent.
 */
using NodeEditorFramework;
using UnityEngine;
using RG.Lanterix.EventEditor;

namespace RG.Lanterix.NodeEditor
{
    [Node(false, FLOW_NODE_PATH + "Set Condition Result Node", new System.Type[]
    {
        typeof(ConditionEvent)
    })]
    public class SetConditionResultNode : FlowNode
    {
        #region constant

        public const string ID = "CE_SetConditionResultNode";

        private const int INPUT_FLOW_INDEX = 0;
        private const int INPUT_CONDITION_INDEX = 1;

        private const string INPUT_FLOW_NAME = "In";
        private const string CONDITION_FLOW_NAME = "Result";
        private const string NODE_NAME = "Set Condition Result";

        #endregion constant

        #region field

        // The last bool read by Execute, which Duplicate copies to the new node.
        [SerializeField] private bool _conditionResult;

        #endregion field

        #region IEventNode

        public override string GetID { get { return ID; } }

        #endregion IEventNode

        #region NodeEditorFramework

        public override Node Create(Vector2 pos)
        {
            SetConditionResultNode node = CreateInstance<SetConditionResultNode>();
            node.rect = new Rect(pos.x,
                                 pos.y,
                                 150,
                                 125);
            node.name = NODE_NAME;

            // A multi-input, so several flow links can enter this node.
            node.CreateMutliInput(INPUT_FLOW_NAME, FLOW_CONNECTION);
            node.CreateInput(CONDITION_FLOW_NAME, BOOL_CONNECTION);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            SetConditionResultNode node = (SetConditionResultNode)Create(rect.position + new Vector2(20, 20));
            node._conditionResult = _conditionResult;
            return node;
        }

        protected override void NodeEnable()
        {
        }

        protected override void NodeGUI()
        {
        }

        public override void Execute(NodeCanvas canvas)
        {
            // Only the bool at index 1 is read, and the flow input at index 0 is not.
            GetInputValue<bool>(Inputs[INPUT_CONDITION_INDEX], ref _conditionResult, canvas);

            // The attribute registers this node only for ConditionEvent canvases, so the cast
            // matches them. Any other canvas type would throw InvalidCastException.
            ConditionEvent e = (ConditionEvent)canvas;
            e.Result = _conditionResult;
        }

        #endregion NodeEditorFramework

    }
}
