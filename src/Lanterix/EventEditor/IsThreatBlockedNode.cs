/*
 * Reports whether an expedition threat is blocked, as a Bool output that other nodes pull. Each
 * GetValue call for output 0 first reads the threat from the Threat input into _threat and then
 * asks ExpeditionManager.Instance about it. The result follows the manager's state at the moment
 * of the read. With no flow ports, the node only takes part when another node reads its value.
 */
using System;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
    {
    [Node (false, "Expedition Nodes/Is Threat Blocked Node",
        new Type[] {
            typeof (SurvivalEvent),
            typeof (ReportEvent),
            typeof (SystemEvent),
            typeof (NodeFunction), 
            typeof(SystemStatusEvent),
            typeof(ExpeditionEvent),
            typeof(ConditionEvent),
            typeof(ConditionEvent)
        })]
    public class IsThreatBlockedNode : ExpeditionNode
        {
        public const string ID = "EE_IsThreatBlockedNode";
        public override string GetID { get { return ID; } }
        private const string OUTPUT_LOCKED_NAME = "Is Blocked";
        private const string INPUT_THREAT_NAME = "Threat";
        private const int OUTPUT_LOCKED_INDEX = 0;
        private const int INPUT_THREAT_INDEX = 0;

        // Serialized with the node and passed by ref to GetInputValue on every read; Duplicate
        // copies it to the new node.
        [SerializeField] private ExpeditionThreat _threat;

        private const string NODE_NAME = "Is Threat Blocked";

        public override Node Create(Vector2 pos)
            {
            IsThreatBlockedNode node = CreateInstance<IsThreatBlockedNode>();
            // The node is 170 wide and 50 high, with one input and one output.
            node.rect = new Rect(pos.x, pos.y, 170, 50);
            node.name = NODE_NAME;
            node.CreateInput(INPUT_THREAT_NAME, "ExpeditionThreat");
            node.CreateOutput(OUTPUT_LOCKED_NAME, "Bool");
            return node;
            }

        public override Node Duplicate(Vector2 pos)
            {
            // The copy is built by Create, so its ports are new; only _threat is copied across,
            // and pos is ignored in favour of a 20,20 offset.
            var node = (IsThreatBlockedNode) Create(rect.position + new Vector2(20, 20));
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

        public override T GetValue<T>(int output, NodeCanvas canvas)
            {
            switch (output)
                {
                case OUTPUT_LOCKED_INDEX:
                    // The threat is read before the query, so the check uses whatever is connected
                    // at the time of this call.
                    GetInputValue(Inputs[INPUT_THREAT_INDEX], ref _threat, canvas);
                    return CastValue<T>(ExpeditionManager.Instance.IsThreatBlocked(_threat));

                default:
                    // Any index other than 0 throws, since the Bool output is the only one.
                    throw new NotExistingOutputException(GetID, output);
                }
            }
        }
    }
