/*
 * A flow node that reads one ExpeditionThreat from its input and passes it to
 * ExpeditionManager.Instance.BlockThreat. It then continues execution at the node wired to its Out
 * port. Unlike the add nodes it takes no destination, so the threat input sits directly after the
 * flow input. The serialized _threat is filled during Execute and copied on Duplicate.
 */
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [NodeAttribute(false, "Expedition Nodes/Block Threat Node",
        typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction), typeof(SystemStatusEvent),
        typeof(ExpeditionEvent))]
    public class BlockThreatNode : ExpeditionNode
    {
        public const string ID = "EE_BlockThreatNode";
        const string INPUT_THREAT_NAME = "Threat";
        const string INPUT_IN_NAME = "In";
        const string OUTPUT_OUT_NAME = "Out";

        /// <summary>
        /// Threat is 1 because the multi-input In is created before it in Create, which puts In at
        /// 0.
        /// </summary>
        const int INPUT_THREAT_INDEX = 1;
        const int INPUT_IN_INDEX = 0;
        const int OUTPUT_OUT_INDEX = 0;

        const string NODE_NAME = "Block Threat";

        [SerializeField] private ExpeditionThreat _threat;

        public BlockThreatNode() { }

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            BlockThreatNode node = CreateInstance<BlockThreatNode>();

            node.rect = new Rect(pos.x, pos.y, 170, 50);
            node.name = NODE_NAME;

            node.CreateMutliInput(INPUT_IN_NAME, "Flow");
            node.CreateInput(INPUT_THREAT_NAME, "ExpeditionThreat");
            node.CreateOutput(OUTPUT_OUT_NAME, "Flow");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // Duplicate offsets the copy by (20, 20) from this node's rect; pos is not used.
            BlockThreatNode node = (BlockThreatNode)Create(rect.position + new Vector2(20, 20));

            node._threat = _threat;

            return node;
        }

        protected override void NodeEnable()
        {
        }

        protected override void NodeGUI()
        {
        }

        protected override void OnNodeValidate()
        {
        }

        public override void Execute(NodeCanvas canvas)
        {
            // The threat is read into the field first so that BlockThreat receives the value from
            // this run.
            GetInputValue(Inputs[INPUT_THREAT_INDEX], ref _threat, canvas);

            ExpeditionManager.Instance.BlockThreat(_threat);

            // The check runs after the manager call and before the next node is fetched from
            // output 0.
            CheckAreAllFlowOutputsConnected();

            Outputs[OUTPUT_OUT_INDEX].GetCustomNodeAcrossConnection<LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
