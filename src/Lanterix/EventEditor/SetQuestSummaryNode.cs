/*
 * Flow node that stores a serialized EndGameCanvas as the main quest summary in the current
 * end-game data. Validation warns when the flow input is unconnected and reports an error when the
 * flow output is unconnected. Execute first checks that flow outputs are connected, then stores
 * the canvas only if end-game data is present. In either case it then passes control to the next
 * node.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(false,
        "End Game Nodes/Set Quest Summary Node",
        new System.Type[] { typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent), typeof(ExpeditionEvent) })]
    public class SetQuestSummaryNode : EventNode
    {
        // Index 0 on both lists, because Create adds one flow input and one flow output.
        private const int FLOW_INPUT_INDEX = 0;
        private const int FLOW_OUTPUT_INDEX = 0;
        public const string ID = "EE_setQuestSummaryNode";
        private const string NODE_NAME = "Set quest summary";
        private const string OUTPUT_NAME = "Out";
        private const string FLOW_INPUT_NAME = "In";

        [SerializeField]
		private EndGameCanvas _endGameCanvas;

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            var node = CreateInstance<SetQuestSummaryNode>();

            // Size 220 by 40, since the node only has its two flow ports.
            node.rect = new Rect(pos.x, pos.y, 220, 40);
            node.name = NODE_NAME;

            node.CreateMutliInput(FLOW_INPUT_NAME, "Flow");
            node.CreateOutput(OUTPUT_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The copy is placed at (20, 20) from this node; pos is ignored. The canvas reference
            // is shared with this node.
            var node = (SetQuestSummaryNode)Create(rect.position + new Vector2(20, 20));
            node._endGameCanvas = _endGameCanvas;
            return node;
        }

        protected override void NodeEnable()
        {

        }

        protected override void OnNodeValidate()
        {
            // A missing input is only a warning, while a missing output on the next check is an
            // error, since Execute needs the output to continue.
            if (!Inputs[FLOW_INPUT_INDEX].isConnected)
            {
                LogMessage("No flow input connected to Set quest summary", EMessageType.WARNING);
            }

            if (!Outputs[FLOW_OUTPUT_INDEX].isConnected)
            {
                LogMessage("Flow output not connected in Set quest summary", EMessageType.ERROR);
            }
        }

        protected override void NodeGUI()
        {
            
        }

        public override void Execute(NodeCanvas canvas)
        {
            // Runs before any data is changed, so an unconnected output is caught before the
            // summary is set.
            CheckAreAllFlowOutputsConnected();

            EndGameData endGameData = EndGameManager.Instance.GetEndGameData();
            
            // When GetEndGameData returns null, nothing is stored, but flow still continues below.
            if (endGameData != null)
            {
                // Later runs of this node, or of any other node that sets this field, overwrite
                // the previous value.
                endGameData.RuntimeData.MainQuestSummary = _endGameCanvas;
            }

            Outputs[FLOW_OUTPUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
