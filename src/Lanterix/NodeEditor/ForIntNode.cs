/*
 * Runs a counted loop inside a node graph's flow. Execute reads start and end integers, then for
 * each value from start up to, but not including, end it stores the value in _currentIndex and
 * executes the node on the Loop output. After the loop it executes the node on End Loop. Body
 * nodes get the value by requesting Current Index from GetValue, which returns that shared field,
 * so they must be evaluated while the body for that pass is running.
 */
using NodeEditorFramework;
using RG.Lanterix.EventEditor;
using UnityEngine;

namespace RG.Lanterix.NodeEditor
{
    [Node(false, "Flow Nodes/For Int Node", new []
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
    public class ForIntNode : FlowNode
    {
        public const string ID = "PE_ForIntNode";
        public override string GetID { get { return ID; } }

        // Input 0 is the flow input that Create adds first, so the integer inputs start at 1.
        // Output indices follow the order of the CreateOutput calls.
        private const int INPUT_START_INDEX_INDEX = 1;
        private const int INPUT_END_INDEX_INDEX = 2;
        private const int OUTPUT_LOOP_INDEX = 0;
        private const int OUTPUT_CURRENT_INDEX_INDEX = 1;
        private const int OUTPUT_END_INDEX = 2;

        private const string INPUT_START_INDEX_NAME = "Start Index";
        private const string INPUT_END_INDEX_NAME = "End Index";
        private const string OUTPUT_LOOP_NAME = "Loop";
        private const string OUTPUT_CURRENT_INDEX_NAME = "Current Index";
        private const string OUTPUT_END_NAME = "End Loop";
        private const string NODE_NAME = "For Int";

        // Written only by Execute and read only by GetValue. After a loop it keeps the last value
        // used, and a loop that never runs leaves it unchanged.
        private int _currentIndex;

        public override Node Create(Vector2 pos)
        {
            ForIntNode node = CreateInstance<ForIntNode>();
            node.rect = new Rect(pos.x, pos.y, 150, 75);
            node.name = NODE_NAME;

            node.CreateMutliInput(INPUT_IN_NAME, "Flow");
            node.CreateInput(INPUT_START_INDEX_NAME, "Int");
            node.CreateInput(INPUT_END_INDEX_NAME, "Int");

            node.CreateOutput(OUTPUT_LOOP_NAME, "Flow");
            node.CreateOutput(OUTPUT_CURRENT_INDEX_NAME, "Int");
            node.CreateOutput(OUTPUT_END_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            return Create(rect.position + new Vector2(20, 20));
        }

        public override void Execute(NodeCanvas canvas)
        {
            // Runs the connection check before any input is read or any branch is executed,
            // because both the Loop and End Loop outputs are followed without a null test below.
            CheckAreAllFlowOutputsConnected();

            // The bounds are read once into locals. Anything the body changes upstream does not
            // alter how many passes run.
            int startIndex = GetInputValue<int>(Inputs[INPUT_START_INDEX_INDEX], canvas);
            int endIndex = GetInputValue<int>(Inputs[INPUT_END_INDEX_INDEX], canvas);

            // The end bound is exclusive: start 2 and end 5 run the body for 2, 3 and 4. If start
            // is not below end, the body never runs, but End Loop still executes.
            for (int i = startIndex; i < endIndex; i++)
            {
                // Set before the body runs so that body nodes reading Current Index see this
                // pass's value.
                _currentIndex = i;
                Outputs[OUTPUT_LOOP_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
            }
            Outputs[OUTPUT_END_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // Only Current Index yields a value. Loop and End Loop are flow ports driven by
            // Execute, so asking for them throws.
            if (output != OUTPUT_CURRENT_INDEX_INDEX)
                throw new NotExistingOutputException(GetID, output);

            return CastValue<T>(_currentIndex);
        }
    }
}
