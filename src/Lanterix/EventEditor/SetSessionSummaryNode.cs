/*
 * Flow node that stores a serialized EndGameCanvas as the session summary in the current end-game
 * data. It follows the same pattern as the quest summary node: validation warns on a missing flow
 * input and reports an error on a missing flow output. Execute checks flow outputs first and
 * writes the canvas only when end-game data exists. It always continues to the next node
 * afterwards.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(false,
        "End Game Nodes/Set Session Summary Node",
        new System.Type[] { typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent) })]
    public class SetSessionSummaryNode : EventNode
    {
        // Index 0 for both, because Create builds exactly one flow input and one flow output.
        private const int FLOW_INPUT_INDEX = 0;
        private const int FLOW_OUTPUT_INDEX = 0;
        public const string ID = "EE_setSessionSummaryNode";
        private const string NODE_NAME = "Set session summary";
        private const string OUTPUT_NAME = "Out";
        private const string FLOW_INPUT_NAME = "In";

        [SerializeField]
		private EndGameCanvas _endGameCanvas;

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            var node = CreateInstance<SetSessionSummaryNode>();

            // Size 220 by 40, the same as the quest summary node, since only flow ports are drawn.
            node.rect = new Rect(pos.x, pos.y, 220, 40);
            node.name = NODE_NAME;

            node.CreateMutliInput(FLOW_INPUT_NAME, "Flow");
            node.CreateOutput(OUTPUT_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The copy is placed at an offset of (20, 20) from this node, with the pos argument
            // ignored. The canvas reference is shared.
            var node = (SetSessionSummaryNode)Create(rect.position + new Vector2(20, 20));
            node._endGameCanvas = _endGameCanvas;
            return node;
        }

        protected override void NodeEnable()
        {

        }

        protected override void OnNodeValidate()
        {
            // An unconnected input is logged as a warning. An unconnected output, checked next, is
            // logged as an error, because Execute continues through it.
            if (!Inputs[FLOW_INPUT_INDEX].isConnected)
            {
                LogMessage("No flow input connected to Set session summary", EMessageType.WARNING);
            }

            if (!Outputs[FLOW_OUTPUT_INDEX].isConnected)
            {
                LogMessage("Flow output not connected in Set session summary", EMessageType.ERROR);
            }
        }

        protected override void NodeGUI()
        {
            
        }

        public override void Execute(NodeCanvas canvas)
        {
            // The connection check comes before the write, so an unconnected output is reported
            // before the session summary is changed.
            CheckAreAllFlowOutputsConnected();

            EndGameData endGameData = EndGameManager.Instance.GetEndGameData();
            
            // Without end-game data, the log and the assignment are both skipped, but flow still
            // continues below.
            if (endGameData != null)
            {
                // Logged only when the summary is actually set, so its absence from the log means
                // end-game data was null.
                Debug.Log("Setting session summary");
                // This overwrites any session summary set earlier.
                endGameData.RuntimeData.SessionSummary = _endGameCanvas;
            }

            // Control passes to the node on output 0 whether or not the summary was set.
            Outputs[FLOW_OUTPUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
