/*
 * Sets out the contract for a ship system: name, icon, level, upgrade cost and event,
 * availability, and crafting rules. SimpleSystem is the implementation of it here.
 */
using UnityEngine;
using RG.Lanterix.EventEditor;
using RG.Core.Base;
using I2.Loc;

namespace RG.Lanterix.Survival
{
    public abstract class ShipSystem : RGScriptableObject
    {
        public abstract LocalizedString Name { get; }
        public abstract string Id { get; }
        public abstract int SystemLevel { get; set; }
        public abstract bool IsUpgradable { get; }
        public abstract Sprite Icon { get; }
        public abstract SystemEvent UpgradeEvent { get; }

        /// <summary>
        /// SimpleSystem reads this cost from its static data at index SystemLevel − 1.
        /// </summary>
        public abstract CraftingOperation GetUpgradeCostForCurrentLevel();

        public abstract void Upgrade();

        public abstract bool IsAvailable { get; set; }
        public abstract void SetDisabledReason(LocalizedString title, LocalizedString reason);

        public abstract void Downgrade();

        public abstract int MaxLevel();

        public abstract bool IsFocusedByDesign { get; }

        public abstract bool AvailableInCraftingDuringExpedition { get; }
    }
}
