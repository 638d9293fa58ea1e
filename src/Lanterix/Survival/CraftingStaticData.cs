/*
 * Holds the crafting system's authored configuration, set in the inspector and exposed through
 * read-only properties. On reset, CraftingData copies IsActive and IsRepaired into fresh runtime
 * state. It reads the other values for level limits, upgrade costs, icon, name and the default
 * blocked-panel terms.
 */
using System;
using I2.Loc;
using UnityEngine;
using Object = System.Object;

namespace RG.Lanterix.Survival
{
    [Serializable]
    public class CraftingStaticData
    {
        #region Fields

        [SerializeField] private bool _isActive;
        [SerializeField] private bool _isRepaired;
        [SerializeField] private int _maxLevel;
        [SerializeField] private Sprite _icon;
        [SerializeField] private EventEditor.SystemEvent _upgradeEvent;
        /// <summary>
        /// Indexed by current level minus one, so entry 0 is the cost of upgrading from level 1.
        /// MaxLevel minus one entries cover every upgrade up to MaxLevel.
        /// </summary>
        [SerializeField] private CraftingOperation[] _upgradeCosts;
        [SerializeField] private IItem[] _requiredItems;
        [SerializeField] private GameResource[] _requiredResources;
        [SerializeField] private LocalizedString _name;
        [SerializeField] private bool _availableInCraftingDuringExpedition;
        [Tooltip("Term containing description for blocked expedition panel content for current block reason.")]
        [SerializeField] private LocalizedString _blockedPanelDefaultTitleTerm;
        [Tooltip("Term containing description for blocked expedition panel content for current block reason.")]
        [SerializeField] private LocalizedString _blockedPanelDefaultDescriptionTerm;

        #endregion

        #region Properties

        public bool IsActive => _isActive;

        public bool IsRepaired => _isRepaired;

        public int MaxLevel => _maxLevel;

        public Sprite Icon => _icon;

        public EventEditor.SystemEvent UpgradeEvent => _upgradeEvent;

        public CraftingOperation[] UpgradeCosts => _upgradeCosts;

        public IItem[] RequiredItems => _requiredItems;

        public GameResource[] RequiredResources => _requiredResources;

        /// <summary>
        /// Used whenever a runtime blocked-panel term is empty.
        /// </summary>
        public LocalizedString BlockedPanelDefaultTitleTerm => _blockedPanelDefaultTitleTerm;

        public LocalizedString BlockedPanelDefaultDescriptionTerm => _blockedPanelDefaultDescriptionTerm;

        public bool AvailableInCraftingDuringExpedition => _availableInCraftingDuringExpedition;

        public LocalizedString Name => _name;

        #endregion
    }
}
