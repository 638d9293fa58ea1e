/*
 * Runs a node-graph flow branch once per element of a list. Execute reads the list, then for each
 * element stores it in _currentItem and executes the node on the Loop output. Afterwards it
 * executes the node on End Loop. Body nodes get the element by requesting the Element output from
 * GetValue, which returns that shared field, so they see the right element only while the body for
 * that pass runs.
 */
using System.Collections;
using NodeEditorFramework;
using RG.Lanterix.EventEditor;
using UnityEngine;

namespace RG.Lanterix.NodeEditor
{
    [Node(false, "Flow Nodes/For Each Node", new []
    {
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
    public class ForeachNode : FlowNode
    {
        public const string ID = "PE_ForEachNode";
        public override string GetID { get { return ID; } }

        // Input 0 is the flow input created first in Create, so the list input is at 1. Output
        // indices mirror the CreateOutput order: Loop, Element, End Loop.
        private const int INPUT_LIST_INDEX = 1;
        private const int OUTPUT_LOOP_INDEX = 0;
        private const int OUTPUT_ITEM_INDEX = 1;
        private const int OUTPUT_END_INDEX = 2;

        private const string INPUT_LIST_NAME = "List";
        private const string OUTPUT_LOOP_NAME = "Loop";
        private const string OUTPUT_ITEM_NAME = "Element";
        private const string OUTPUT_END_NAME = "End Loop";
        private const string NODE_NAME = "For Each";

        // Written only by Execute and returned by GetValue. After the loop it still holds the last
        // element, and an empty list leaves it unchanged.
        private object _currentItem;

        public override Node Create(Vector2 pos)
        {
            ForeachNode node = CreateInstance<ForeachNode>();
            node.rect = new Rect(pos.x, pos.y, 150, 75);
            node.name = NODE_NAME;

            node.CreateMutliInput(INPUT_IN_NAME, "Flow");
            node.CreateInput(INPUT_LIST_NAME, ListConnection.ID);

            node.CreateOutput(OUTPUT_LOOP_NAME, "Flow");
            node.CreateOutput(OUTPUT_ITEM_NAME, ObjectConnection.ID);
            node.CreateOutput(OUTPUT_END_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            return Create(rect.position + new Vector2(20, 20));
        }

        public override void Execute(NodeCanvas canvas)
        {
            // Checked before the list is read, since both flow outputs are followed below without
            // a null test.
            CheckAreAllFlowOutputsConnected();

            IList inputList = null;
            // The list is read once, by ref, before looping. It must yield a list, because Count
            // is read without a check.
            GetInputValue(Inputs[INPUT_LIST_INDEX], ref inputList, canvas);
            // For [x, y] the body runs twice, with _currentItem set to x and then to y. An empty
            // list goes straight to End Loop.
            for (int i = 0; i < inputList.Count; i++)
            {
                _currentItem = inputList[i];
                Outputs[OUTPUT_LOOP_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
            }
            Outputs[OUTPUT_END_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // Element, at index 1, is the only data output. The two flow outputs are driven by
            // Execute and throw if requested here.
            if (output != OUTPUT_ITEM_INDEX)
                throw new NotExistingOutputException(GetID, output);

            return CastValue<T>(_currentItem);
        }
    }
}
