/*
 * Holds the serialized inputs for an item tooltip: the item, its localized names per level, a
 * damaged label and an optional extra term, exposed through read-only properties.
 */
using I2.Loc;
using RG.Lanterix.Survival;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Common
{
    public class ItemTooltipContent : TooltipContent
    {
        [Tooltip("Term containing phrase - Damaged.")]
        [SerializeField]
        private LocalizedString _damagedItemName = default;
        [Tooltip("List of names depending on Item system level.")]
        [SerializeField]
        private List<LocalizedString> _itemNamesWithLevel = default;
        [Tooltip("Reference to item data scriptable object.")]
        [SerializeField]
        private IItem _item = default;
        [Tooltip("Additional term (optional).")]
        [SerializeField]
        private TooltipTerm _additionalTooltipContent = default;

        public IItem Item => _item;
        public TooltipTerm TooltipTerm => _additionalTooltipContent;
        public List<LocalizedString> ItemNamesWithLevel => _itemNamesWithLevel;
        public LocalizedString DamagedItemName => _damagedItemName;

        /// <summary>
        /// Fails when the name list is missing or any entry converts to a null or empty string. An
        /// empty list passes, and the item itself is not checked.
        /// </summary>
        public override bool IsValid()
        {
            if (_itemNamesWithLevel == null)
                return false;

            for (var i = 0; i < _itemNamesWithLevel.Count; i++)
            {
                if ((string)_itemNamesWithLevel[i] == null || _itemNamesWithLevel[i].IsNullOrEmpty())
                    return false;
            }

            return true;
        }

        private void OnValidate()
        {
            // Editor check that the list has one name per item level, taken from the item's base
            // static data; for example, MaxLevel 3 with three names passes silently.
            if (_item.BaseStaticData.MaxLevel != _itemNamesWithLevel.Count)
                Debug.LogWarning("Inappropriate number of set term names. " + name);
        }

    }
}
