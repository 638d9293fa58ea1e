/*
 * Exposes whether an expedition is planned as a single Bool output. The node has no inputs and
 * keeps no state. Each GetValue call for output 0 asks ExpeditionManager.Instance afresh, so the
 * answer follows the manager at the moment of the read and can change between two reads.
 */
using System;
using NodeEditorFramework;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
    {
    [Node (false, "Expedition Nodes/Is Expedition Planned Node",
        new Type[] {
            typeof (SurvivalEvent),
            typeof (ReportEvent),
            typeof (SystemEvent),
            typeof (NodeFunction),
            typeof(SystemStatusEvent),
            typeof(ExpeditionEvent),
            typeof(ConditionEvent)
        })]
    public class IsExpeditionPlannedNode : ExpeditionNode
        {
        public const string ID = "EE_IsExpeditionPlannedNode";
        public override string GetID { get { return ID; } }
        // The constants keep the ONGOING names, but the output they label is the planned flag.
        private const string OUTPUT_ONGOING_NAME = "Is Expedition Planned";
        private const int OUTPUT_ONGOING_INDEX = 0;

        private const string NODE_NAME = "Is Expedition Planned";

        public override Node Create(Vector2 pos)
            {
            IsExpeditionPlannedNode node = CreateInstance<IsExpeditionPlannedNode>();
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
                    return CastValue<T>(ExpeditionManager.Instance.IsExpeditionPlanned());

                default:
                    // Only index 0 exists; any other index throws.
                    throw new NotExistingOutputException(GetID, output);
                }
            }
        }
    }
