/*
 * Holds the designer-set data of a simple system: name, icon, top level, upgrade event, upgrade
 * costs and whether it can be crafted during an expedition. SimpleSystem only reads these values.
 * UpgradeCosts is indexed by current level minus one, so level 1 uses the first entry.
 */
using RG.Lanterix.EventEditor;
#pragma warning disable 0649

using UnityEngine;
using I2.Loc;

namespace RG.Lanterix.Survival
{
    [System.Serializable]
    public class StaticSimpleData
    {
        [SerializeField] private LocalizedString _name;
        [SerializeField] private Sprite _icon;
        [SerializeField] private int _maxLevel;
        [SerializeField] private SystemEvent _upgradeEvent;
        [SerializeField] private CraftingOperation[] _upgradeCosts;
        /// <summary>
        /// Returned by SimpleSystem.AvailableInCraftingDuringExpedition.
        /// </summary>
        [SerializeField] private bool _availableInCraftingDuringExpedition;


        public LocalizedString Name
        {
            get { return _name; }
        }

        public int MaxLevel
        {
            get { return _maxLevel; }
        }

        public Sprite Icon
        {
            get { return _icon; }
        }

        public SystemEvent UpgradeEvent
        {
            get { return _upgradeEvent; }
        }


        public CraftingOperation[] UpgradeCosts
        {
            get { return _upgradeCosts; }
        }

        public bool AvailableInCraftingDuringExpedition
        {
            get { return _availableInCraftingDuringExpedition; }
        }
    }
}
