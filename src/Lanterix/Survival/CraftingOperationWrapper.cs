/*
 * Serializable crafting operation: the action kind plus the target item ID and system ID.
 */
using System;

namespace RG.Lanterix.Survival
{
    [Serializable]
    internal struct CraftingOperationWrapper
    {
        public EPlannedCraftingAction CraftingAction;
        public string ItemID;
        public string SystemID;
    }

}
