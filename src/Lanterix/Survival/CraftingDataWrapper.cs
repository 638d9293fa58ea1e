/*
 * Crafting snapshot: state flags, level, total and current crafting time, and localized
 * blocked-panel title and description terms. The planned and ongoing operations are stored as two
 * separate CraftingOperationWrapper values.
 */
using I2.Loc;

namespace RG.Lanterix.Survival
{
    internal struct CraftingDataWrapper
    {
        public bool IsActive;
        public bool IsRepaired;
        public bool IsPlanned;
        public bool IsOngoing;
        public bool ShouldReactive;
        public bool IsFocusedByDesign;
        public int CraftingLevel;
        public int CraftingTotalTime;
        public int CraftingCurrentTime;
        public LocalizedString BlockedPanelTitleTerm;
        public LocalizedString BlockedPanelDescriptionTerm;
        public CraftingOperationWrapper PlannedAction;
        public CraftingOperationWrapper OngoingAction;
    }
}
