/*
 * Flow node that picks one of several flow outputs at random, weighted by a list of integers. It
 * has one output per weight, labelled from 1 upward and created in the same order as the weights.
 * A new node starts with two equal weights of 50, so each branch is taken about half the time.
 * Execute draws a number up to the sum of the weights and follows the first output whose running
 * total reaches it.
 */
using NodeEditorFramework;
using System.Linq;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.Survival;
using System.Collections.Generic;

namespace RG.Lanterix.EventEditor
{
    [Node(
        false,
        "Flow Nodes/Chance Node",
        new System.Type[] { 
            typeof(SurvivalEvent), 
            typeof(ReportEvent), 
            typeof(SystemEvent), 
            typeof(NodeFunction),
            typeof(SystemStatusEvent),
            typeof(ExpeditionEvent),
            typeof(EndGameCanvas)
        }
        )]
    public class ChanceNode : FlowNode
    {
        public const string ID = "GE_ChanceNode";

        [UnityEngine.SerializeField]
        private List<int> _values;
        private const string NODE_NAME = "Chance";

        public override string GetID => ID;

        public override Node Create(UnityEngine.Vector2 pos)
        {
            var node = UnityEngine.ScriptableObject.CreateInstance<ChanceNode>();

            node.rect = new UnityEngine.Rect(pos.x, pos.y, 200, 105);
            node.name = NODE_NAME;
            node._values = new List<int>();
            node._values.Add(50);
            node._values.Add(50);

            node.CreateMutliInput(INPUT_IN_NAME, "Flow");
            // Must run after _values is filled, because it creates one output per weight.
            node.CreateOutputs();

            return node;
        }

        public override Node Duplicate(UnityEngine.Vector2 pos)
        {
            var node = UnityEngine.ScriptableObject.CreateInstance<ChanceNode>();

            node.rect = new UnityEngine.Rect(pos.x, pos.y, 200, 105);
            node.name = NODE_NAME;
            // The copy gets its own list holding the same weights, and CreateOutputs then builds
            // matching outputs. Unlike Create, the copy is placed at pos exactly.
            node._values = new List<int>(_values);

            node.CreateMutliInput(INPUT_IN_NAME, "Flow");
            node.CreateOutputs();

            return node;
        }

        private void CreateOutputs()
        {
            for (int i = 0; i < _values.Count; i++)
            {
                // Output labels count from 1: with two weights, the outputs are the output name
                // followed by " 1" and " 2".
                CreateOutput(OUTPUT_OUT_NAME + " " + (i + 1), "Flow");
            }
        }

        private void UpdateOutputs()
        {

        }

        protected override void NodeEnable()
        {

        }

        protected override void NodeGUI()
        {
           
        }

        public override void Execute(NodeCanvas canvas)
        {
            // Random.Range with float bounds can return any value from 0 up to the sum, including
            // both ends. For example, with weights 30 and 70 the draw lies in [0, 100].
            float value = UnityEngine.Random.Range(0f, _values.Sum());
            int acc = 0;

            for (int i = 0; i < _values.Count; i++)
            {
                acc += _values[i];

                // Uses >= so a draw equal to a running total goes to the earlier branch. With
                // weights 30 and 70, a draw of 30 picks output 0 and 30.5 picks output 1.
                if (acc >= value)
                {
                    if (!Outputs[i].isConnected)
                    {
                        // If the chosen branch has no connection, an exception naming this node's
                        // ID and the branch index is thrown instead of falling through to another
                        // branch.
                        throw new NotExistingOutputException(GetID, i);
                    }

                    Outputs[i].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
                    return;
                }
            }

            // Reached only when no running total reaches the draw, for example when _values is
            // empty. In that case the last output is followed.
            Outputs[Outputs.Count - 1].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
