/*
 * Exposes which crafting action was interrupted, as a lowercase word, to a node graph. The node
 * has no inputs. Each GetValue call asks CraftingManager for the interrupted
 * EPlannedCraftingAction and maps it through a switch to a string, so the result reflects the
 * crafting state when the output is evaluated, not when the node was created.
 */
using NodeEditorFramework;
using RG.Lanterix.EventEditor;
using RG.Lanterix.Survival;
using System;
using UnityEngine;

namespace RG.Lanterix.NodeEditor
{
    [Node(false, "Utility Nodes/Get Interrupted Crafting Operation Node", new [] 
    {
        typeof(GoalEditor.Goal),
        typeof(SurvivalEvent),
        typeof(ReportEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ExpeditionEvent),
        typeof(EndGameEditor.EndGameCanvas)
    })]
    public class GetInterruptedCraftingOperationNode : EventNode
    {
        public const string ID = "PE_GetInterruptedCraftingOperationNode";
        public override string GetID { get { return ID; } }

        private const int OUTPUT_CHARACTER_INDEX = 0;

        private const string OUTPUT_STRING_NAME = "String";
        private const string NODE_NAME = "Get Interrupted Crafting Operation";

        public override Node Create(Vector2 pos)
        {
            GetInterruptedCraftingOperationNode node = CreateInstance<GetInterruptedCraftingOperationNode>();
            node.rect = new Rect(pos.x, pos.y, 300, 150);
            node.name = NODE_NAME;
            // The output uses "String" as both its label and its connection type.
            node.CreateOutput(OUTPUT_STRING_NAME, OUTPUT_STRING_NAME);
            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            // The pos argument is ignored. The copy is a new node placed 20 units right and down
            // of this one.
            return Create(rect.position + new Vector2(20, 20));
        }

        protected override void NodeGUI() { }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // Index 0 is the single output. The constant's name does not change that.
            if (output != OUTPUT_CHARACTER_INDEX)
                throw new NotExistingOutputException(this.GetID, output);

            var operation = CraftingManager.GetInterruptedOperation();
            // Every case that returns normally overwrites this default.
            var interruptedOperation = string.Empty;

            // Each of the five listed actions maps to its lowercase name: REPAIR becomes "repair",
            // and NONE yields "none" rather than an empty string. Any other enum value throws
            // ArgumentOutOfRangeException, so a new action added to the enum needs a case here
            // before this node can report it.
            switch (operation)
            {
                case EPlannedCraftingAction.NONE:
                    interruptedOperation = "none";
                    break;
                case EPlannedCraftingAction.CRAFT:
                    interruptedOperation = "craft";
                    break;
                case EPlannedCraftingAction.RECYCLE:
                    interruptedOperation = "recycle";
                    break;
                case EPlannedCraftingAction.REPAIR:
                    interruptedOperation = "repair";
                    break;
                case EPlannedCraftingAction.UPGRADE:
                    interruptedOperation = "upgrade";
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return CastValue<T>(interruptedOperation);
        }
    }
}
