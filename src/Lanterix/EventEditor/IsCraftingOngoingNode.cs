/*
 * Exposes whether crafting is in progress as a Bool output by asking CraftingManager on each
 * evaluation. The node keeps no state, so Duplicate only creates a fresh node offset from this
 * one.
 */
using NodeEditorFramework;
using RG.Lanterix.EventEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using System;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Supplies Nodes/Items/Is Crafting Ongoing Node",
        new Type[]
        {
            typeof(SurvivalEvent), typeof(ReportEvent),
            typeof(SystemEvent), typeof(NodeFunction),
            typeof(SystemStatusEvent), typeof(ExpeditionEvent),
            typeof(ConditionEvent)
        })]
    public class IsCraftingOngoingNode : ResourceNode
    {
        public const string ID = "EE_IsCraftingOngoingNode";

        private const string OUTPUT_ONGOING_NAME = "Is Crafting Ongoing";
        private const int OUTPUT_ONGOING_INDEX = 0;

        private const string NODE_NAME = "Is Crafting Ongoing";

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            IsCraftingOngoingNode node = CreateInstance<IsCraftingOngoingNode>();
            node.rect = new Rect(pos.x, pos.y, 170, 50);
            node.name = NODE_NAME;

            node.CreateOutput(OUTPUT_ONGOING_NAME, "Bool");

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // There are no fields to copy; the copy is placed at this node's position plus 20
            // units on each axis.
            return Create(rect.position + new Vector2(20, 20));
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // Any other index falls through to the exception below.
            if (output == OUTPUT_ONGOING_INDEX)
            {
                return CastValue<T>(CraftingManager.IsCraftingOngoing());
            }

            throw new NotExistingOutputException(GetID, output);
        }
    }
}
