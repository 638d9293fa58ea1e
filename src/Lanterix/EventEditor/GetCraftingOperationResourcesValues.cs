/*
 * Value node that reports up to three resource amounts, and their resource types, for one crafting
 * operation on an item. The item comes from the single Item input. The operation (craft, recycle,
 * repair, upgrade or none) comes from the serialized _craftingAction field, which Duplicate keeps.
 * Outputs 0 to 2 give amounts and outputs 3 to 5 give the matching resources, so output n and
 * output n+3 describe the same cost entry. A missing entry or a missing cost reads as 0 for
 * amounts and null for resources.
 */
using System;
using NodeEditorFramework;
using RG.Lanterix.Common;
using RG.Lanterix.EndGameEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Node(false, "Supplies Nodes/Resources/Get Crafting Operation Resources Values Node",
        new[]
        {
            typeof(SurvivalEvent), typeof(ReportEvent), typeof(SystemEvent), typeof(NodeFunction),
            typeof(SystemStatusEvent),
            typeof(ExpeditionEvent), typeof(EndGameCanvas)
        })]
    public class GetCraftingOperationResourcesValues : ResourceNode
    {
        public const string ID = "EE_GetCraftingOperationResourcesValues";

        private const string INPUT_ITEM_NAME = "Item";

        private const string OUTPUT_VALUE_NAME = "Value";

        private const string NODE_NAME = "Get Crafting Operation Resources Values";

        private const int OUTPUT_VALUE_INDEX = 0;

        private const int INPUT_ITEM_INDEX = 0;

        // This field is refreshed from the Item input each time any output is read.
        [SerializeField] IItem _item;

        // This field is not read from any input; it keeps its serialized value and is copied by
        // Duplicate.
        [SerializeField] EPlannedCraftingAction _craftingAction;

        public override string GetID => ID;

        public override Node Create(Vector2 pos)
        {
            GetCraftingOperationResourcesValues node = CreateInstance<GetCraftingOperationResourcesValues>();
            node.rect = new Rect(pos.x, pos.y, 180, 40);
            node.name = NODE_NAME;
            node.CreateInput(INPUT_ITEM_NAME, INPUT_ITEM_NAME);
            // Output order sets the index: these three Int outputs are 0 to 2, and the three
            // Resources outputs below are 3 to 5, matching the switch in GetValue.
            node.CreateOutput("Resource 1", "Int");
            node.CreateOutput("Resource 2", "Int");
            node.CreateOutput("Resource 3", "Int");
            node.CreateOutput("Resource 1", "Resources");
            node.CreateOutput("Resource 2", "Resources");
            node.CreateOutput("Resource 3", "Resources");
            return node;
        }

        public override Node Duplicate(Vector2 pos) // Copy Paste
        {
            GetCraftingOperationResourcesValues node =
                (GetCraftingOperationResourcesValues) Create(rect.position + new Vector2(20, 20));
            node._item = _item;
            node._craftingAction = _craftingAction;
            return node;
        }

        protected override void NodeEnable()
        {
            // nothing to do
        }

        protected override void NodeGUI()
        {
            //nothing to do
        }

        protected override void OnNodeValidate()
        {
            // nothing to do
        }

        public override T GetValue<T>(int output, NodeCanvas canvas)
        {
            // Only the upper bound is checked; a negative index passes this test and falls through
            // to the default case at the end, which returns 0.
            if (output > 5)
            {
                throw new NotExistingOutputException(GetID, output);
            }

            this.GetInputValue(Inputs[INPUT_ITEM_INDEX], ref _item, canvas);

            CraftingOperation craftOprs = null;

            switch (_craftingAction)
            {
                // With NONE, or a null cost, the check below returns 0 for the amount outputs
                // (0-2) and null for the resource-type outputs (3-5).
                case EPlannedCraftingAction.NONE:
                    break;

                case EPlannedCraftingAction.CRAFT:
                    craftOprs = _item.GetCreateCost();
                    break;

                case EPlannedCraftingAction.RECYCLE:
                    craftOprs = _item.GetRecyclingCostForCurrentLevel();
                    break;

                case EPlannedCraftingAction.REPAIR:
                    // The repair cost is read from the concrete Item class, so an input of another
                    // IItem type throws InvalidCastException here.
                    Item item = (Item) _item;
                    craftOprs = item.GetRepairCostsForCurrentLevel();
                    break;

                case EPlannedCraftingAction.UPGRADE:
                    craftOprs = _item.GetUpgradeCostForCurrentLevel();
                    break;

                default:
                    // This case is reached only for an enum value outside the five actions listed.
                    throw new ArgumentOutOfRangeException();
            }

            if (craftOprs == null)
            {
                return output < 3 ? this.CastValue<T>(0) : this.CastValue<T>(null);
            }

            switch (output)
            {
                case 0:
                    // For example, a cost of [wood 3, metal 2] gives 3 and 2 on outputs 0 and 1
                    // and 0 on output 2, and gives wood, metal and null on outputs 3 to 5.
                    return this.CastValue<T>(craftOprs.Resources.Count > 0 ? craftOprs.Resources[0].Amount : 0);

                case 1:
                    return this.CastValue<T>(craftOprs.Resources.Count > 1 ? craftOprs.Resources[1].Amount : 0);

                case 2:
                    return this.CastValue<T>(craftOprs.Resources.Count > 2 ? craftOprs.Resources[2].Amount : 0);

                case 3:
                    return this.CastValue<T>(craftOprs.Resources.Count > 0 ? craftOprs.Resources[0].Resource : null);

                case 4:
                    return this.CastValue<T>(craftOprs.Resources.Count > 1 ? craftOprs.Resources[1].Resource : null);

                case 5:
                    return this.CastValue<T>(craftOprs.Resources.Count > 2 ? craftOprs.Resources[2].Resource : null);

                default:
                    // This case is reached only for negative indices, since values above 5 were
                    // rejected at the top.
                    return output < 3 ? this.CastValue<T>(0) : this.CastValue<T>(null);
            }
        }
    }
}
