/*
 * Holds the serialized inputs for the crafting system's tooltip: the crafting data asset whose
 * state is shown, the localized level names, status words and section headings, and an optional
 * extra term. CraftingTooltipContentHandler reads all of these through the read-only properties
 * and builds the displayed text. This class only stores the values and checks them in the editor.
 */
using I2.Loc;
using RG.Lanterix.Survival;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Common
{
    public class CraftingTooltipContent : TooltipContent
    {
        [Tooltip("Reference to crafting data scriptable object.")]
        [SerializeField]
        private CraftingData _craftingData = default;
        [SerializeField]
        private ItemList _itemList = default;
        /// <summary>
        /// Indexed by system level minus one, so entry 0 names level 1; OnValidate expects one
        /// entry per level up to the crafting data's MaxLevel.
        /// </summary>
        [Tooltip("List of names depending on Crafting system level.")]
        [SerializeField]
        private List<LocalizedString> _craftingNamesWithLevel = default;
        [Tooltip("Term containing phrase - Status.")]
        [SerializeField]
        private LocalizedString _statusName = default;
        [Tooltip("Term containing phrase - Craftable Items.")]
        [SerializeField]
        private LocalizedString _craftableItemsTerm = default;
        [Tooltip("Term containing phrase - Available items to craft.")]
        [SerializeField]
        private LocalizedString _upgradeableItemsTerm = default;
        [Tooltip("Term containing phrase - Available items to craft.")]
        [SerializeField]
        private LocalizedString _repairableItemsTerm = default;
        [Tooltip("Term containing phrase - Available items to craft.")]
        [SerializeField]
        private LocalizedString _recyclableItemsTerm = default;
        [Tooltip("Term containing phrase - Damaged.")]
        [SerializeField]
        private LocalizedString _damagedStatus = default;
        [Tooltip("Term containing phrase - Busy.")]
        [SerializeField]
        private LocalizedString _busyStatus = default;
        [Tooltip("Term containing phrase - Unavailable.")]
        [SerializeField]
        private LocalizedString _unavailableStatus = default;
        [Tooltip("Additional term (optional).")]
        [SerializeField]
        private TooltipTerm _additionalTooltipContent = default;

        public CraftingData CraftingSystem => _craftingData;
        public List<LocalizedString> CraftingNamesWithLevel => _craftingNamesWithLevel;
        public LocalizedString Status => _statusName;
        public LocalizedString Damaged => _damagedStatus;
        public LocalizedString RecyclableItemsTerm => _recyclableItemsTerm;
        public LocalizedString Busy => _busyStatus;
        public LocalizedString Unavailable => _unavailableStatus;
        public ItemList ItemList => _itemList;
        public TooltipTerm CraftingTooltipTerm => _additionalTooltipContent;
        public LocalizedString CraftableItemsTerm => _craftableItemsTerm;
        public LocalizedString UpgradeableItemsTerm => _upgradeableItemsTerm;
        public LocalizedString RepairableItemsTerm => _repairableItemsTerm;

        /// <summary>
        /// Reports valid without checking any field, unlike the other tooltip contents; the
        /// level-name count is checked only by OnValidate.
        /// </summary>
        public override bool IsValid()
        {
            return true;
        }

        private void OnValidate()
        {
            // Runs in the editor when the asset is loaded or edited. For example, a MaxLevel of 4
            // with three names logs the warning, with the asset's name appended to identify it.
            if (_craftingData.StaticData.MaxLevel != _craftingNamesWithLevel.Count)
                Debug.LogWarning("Inappropriate number of set term names. " + name);
        }
    }
}
