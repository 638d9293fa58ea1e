/*
 * Reports how many elements a list has, inside a node graph. Create adds one list input and one
 * output typed "Int". GetValue re-reads the list each time a consumer requests the count, so the
 * value follows the upstream list at the moment of evaluation rather than a stored number.
 */
using System.Collections;
using NodeEditorFramework;
using RG.Lanterix.EventEditor;
using UnityEngine;

namespace RG.Lanterix.NodeEditor
{
    [Node(false, "Calculation/Count Node", new[]{
        typeof(GoalEditor.Goal),
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent),
        typeof(EndGameEditor.EndGameCanvas),
        typeof(ConditionEvent)
    })]
    public class CountNode : LanterixNode
    {
        public const string ID = "PE_CountNode";
        public override string GetID { get { return ID; } }

        private const int OUTPUT_COUNT_INDEX = 0;

        private const int INPUT_LIST_INDEX = 0;

        private const string INPUT_LIST_NAME = "List";
        private const string OUTPUT_COUNT_NAME = "Count";
        private const string NODE_NAME = "Count";

        public override Node Create(Vector2 pos)
        {
            CountNode node = CreateInstance<CountNode>();
            node.rect = new Rect(pos.x, pos.y, 150, 75);
            node.name = NODE_NAME;

            node.CreateInput(INPUT_LIST_NAME, ListConnection.ID);
            // The output type is the literal "Int", so it connects where integer ports are
            // expected, such as the bounds of ForIntNode.
            node.CreateOutput(OUTPUT_COUNT_NAME, "Int");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The pos argument is ignored. The copy is placed at this node's position plus (20,
            // 20) with new, unconnected ports.
            return Create(rect.position + new Vector2(20, 20));
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // Only output 0 exists on this node.
            if (output != OUTPUT_COUNT_INDEX)
                throw new NotExistingOutputException(GetID, output);

            var inputList = GetInputValue<IList>(Inputs[INPUT_LIST_INDEX], canvas);
            // An empty list gives 0. The input must yield a list, because Count is read without a
            // null check.
            return CastValue<T>(inputList.Count);
        }
    }
}
