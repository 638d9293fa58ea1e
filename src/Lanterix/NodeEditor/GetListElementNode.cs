/*
 * Picks one element of a list by position, inside a node graph. Create adds a list input, an
 * integer index input and an object output. GetValue first reads the index into the serialized
 * _elementIndex field, then reads the list and returns the element at that position through
 * CastValue. Both inputs are re-read on every request.
 */
using System.Collections;
using NodeEditorFramework;
using RG.Lanterix.EventEditor;
using UnityEngine;

namespace RG.Lanterix.NodeEditor
{
    [Node(false, "Calculation/Get List Element Node", new[]{
        typeof(GoalEditor.Goal),
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent),
        typeof(EndGameEditor.EndGameCanvas)
    })]
    public class GetListElementNode : LanterixNode
    {
        public const string Id = "PE_GetListElementNode";
        public override string GetID { get { return Id; } }

        private const int OUTPUT_ELEMENT_INDEX = 0;

        private const int INPUT_LIST_INDEX = 0;
        private const int INPUT_ELEMENT_INDEX = 1;

        private const string INPUT_LIST_NAME = "List";
        private const string INPUT_ELEMENT_NAME = "Element index";
        private const string OUTPUT_ELEMENT_NAME = "Element";
        private const string NODE_NAME = "Get List Element";

        [SerializeField]
        private int _elementIndex;

        public override Node Create(Vector2 pos)
        {
            GetListElementNode node = CreateInstance<GetListElementNode>();
            node.rect = new Rect(pos.x, pos.y, 150, 75);
            node.name = NODE_NAME;

            node.CreateInput(INPUT_LIST_NAME, ListConnection.ID);
            node.CreateInput(INPUT_ELEMENT_NAME, "Int");
            node.CreateOutput(OUTPUT_ELEMENT_NAME, ObjectConnection.ID);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // Create makes a new instance, so the copy starts with its own default _elementIndex
            // rather than this node's value, and its ports are unconnected.
            return Create(rect.position + new Vector2(20, 20));
        }

        protected override void NodeEnable() { }

        protected override void NodeGUI() { }

        protected override void OnNodeValidate() { }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            if (output != OUTPUT_ELEMENT_INDEX)
                throw new NotExistingOutputException(GetID, output);

            // The index input is read before the list. Both are read on every request rather than
            // cached.
            GetInputValue(Inputs[INPUT_ELEMENT_INDEX], ref _elementIndex, canvas);

            var inputList = GetInputValue<IList>(Inputs[INPUT_LIST_INDEX], canvas);
            // The index is zero-based: for [a, b, c], index 2 returns c. The index must lie
            // between 0 and Count - 1 of the list just read, and the list must be non-null.
            var outElement = inputList[_elementIndex];

            return CastValue<T>(outElement);
        }
    }
}
