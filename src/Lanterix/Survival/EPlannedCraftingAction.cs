/*
 * Crafting action kinds. NONE is the zero default.
 */
namespace RG.Lanterix.Survival
{
    public enum EPlannedCraftingAction
    {
        NONE,
        CRAFT,
        RECYCLE,
        REPAIR,
        UPGRADE
    }
}
