/*
 * Computes the elements of one list that also appear in another, inside a node graph. Create
 * registers two list inputs and one list output. GetValue pulls both inputs on request, walks the
 * first list and keeps each element the second list contains. The result is a new List<object>, so
 * the inputs are left unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using NodeEditorFramework;
using RG.Lanterix.EventEditor;
using RG.Lanterix.NodeEditor;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Calculation/List Intersection Node", new []
    {
        typeof(GoalEditor.Goal),
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(ExpeditionEvent),
        typeof(SystemStatusEvent),
        typeof(EndGameEditor.EndGameCanvas)
    })]
    public class ListIntersectionNode : LanterixNode
    {
        public const string ID = "PE_ListIntersectionNode";
        public override string GetID { get { return ID; } }

        private const string NODE_NAME = "List Intersection";

        private const string LIST1_INPUT_NAME = "List 1";
        // These indices must match the order of the CreateInput calls in Create. List 1 sets the
        // output's order and repeats, and list 2 only decides membership.
        private const int LIST1_INPUT_INDEX = 0;

        private const string LIST2_INPUT_NAME = "List 2";
        private const int LIST2_INPUT_INDEX = 1;

        private const string OUTPUT_NAME = "List";
        private const int OUTPUT_INDEX = 0;

        public override Node Create(Vector2 pos)
        {
            ListIntersectionNode node = CreateInstance<ListIntersectionNode>();
            node.rect = new Rect(pos.x, pos.y, 150, 100);
            node.name = NODE_NAME;

            node.CreateInput(LIST1_INPUT_NAME, ListConnection.ID);
            node.CreateInput(LIST2_INPUT_NAME, ListConnection.ID);
            node.CreateOutput(OUTPUT_NAME, ListConnection.ID);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The pos argument is not used. The copy is offset by (20, 20) from this node and gets
            // new, unconnected ports from Create.
            return Create(rect.position + new Vector2(20, 20));
        }

        protected override void NodeGUI() { }

        protected override void OnNodeValidate() { }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            if (output != OUTPUT_INDEX)
                throw new NotExistingOutputException(GetID, output);

            // Both lists are re-read on every evaluation. They must be non-null lists, since Count
            // and Contains are used without a check.
            var thisList = GetInputValue<IList>(Inputs[LIST1_INPUT_INDEX], canvas);
            var otherList = GetInputValue<IList>(Inputs[LIST2_INPUT_INDEX], canvas);

            List<object> outList = new List<object>();
            // For example, [a, a, b, c] with [c, a] gives [a, a, c]. An element repeated in list 1
            // appears as often as it does there, and equality is decided by list 2's Contains.
            for (int i = 0; i < thisList.Count; i++)
            {
                if(otherList.Contains(thisList[i]))
                    outList.Add(thisList[i]);
            }

            return CastValue<T>(outList);
        }
    }
}
