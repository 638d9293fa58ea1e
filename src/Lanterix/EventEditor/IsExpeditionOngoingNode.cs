/*
 * Exposes whether an expedition is ongoing as a single Bool output. The node has no inputs and
 * keeps no state. Each GetValue call for output 0 asks ExpeditionManager.Instance afresh, so two
 * reads at different moments can differ if the expedition starts or ends in between.
 */
using System;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
    {
    [Node (false, "Expedition Nodes/Is Expedition Ongoing Node",
        new Type[] {
            typeof (SurvivalEvent),
            typeof (ReportEvent),
            typeof (SystemEvent),
            typeof (NodeFunction),
            typeof(SystemStatusEvent),
            typeof(ExpeditionEvent),
            typeof(ConditionEvent)
        })]
    public class IsExpeditionOngoingNode : ExpeditionNode
        {
        public const string ID = "EE_IsExpeditionOngoingNode";
        public override string GetID { get { return ID; } }
        private const string OUTPUT_ONGOING_NAME = "Is Expedition Ongoing";
        private const int OUTPUT_ONGOING_INDEX = 0;

        private const string NODE_NAME = "Is Expedition Ongoing";

        public override Node Create(Vector2 pos)
            {
            IsExpeditionOngoingNode node = CreateInstance<IsExpeditionOngoingNode>();
            // The node is 170 wide and 50 high, enough for its one output.
            node.rect = new Rect(pos.x, pos.y, 170, 50);
            node.name = NODE_NAME;
            node.CreateOutput(OUTPUT_ONGOING_NAME, "Bool");
            return node;
            }

        public override Node Duplicate(Vector2 pos)
            {
            // The copy is built by Create at an offset of 20,20 from this node; pos is ignored,
            // and with no fields there is nothing else to carry over.
            return Create(rect.position + new Vector2(20, 20));
            }

        public override T GetValue<T>(int output, NodeCanvas canvas)
            {
            switch (output)
                {
                case OUTPUT_ONGOING_INDEX:
                    // The manager is asked at read time, so the value is never cached on the node.
                    return CastValue<T>(ExpeditionManager.Instance.IsExpeditionOngoing());

                default:
                    // Only index 0 exists; any other index throws.
                    throw new NotExistingOutputException(GetID, output);
                }
            }
        }
    }
