/*
 * Designer-authored, read-only configuration for an item: identity, localized texts, icons,
 * starting level and availability, weights, and crafting, upgrade and recycling costs with their
 * events. Items read the per-level lists at Level - 1. The icon getters prefer a sprite from
 * ContentManager with the same name over the assigned asset.
 */
using I2.Loc;
using RG.Core;
using RG.Core.Base;
using RG.Core.SaveSystem;
using RG.Lanterix.Common;
using RG.Lanterix.EventEditor;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    [System.Serializable]
    public class IItemStaticData
    {
        [SerializeField]
        private int _maxLevel = 1;
        [SerializeField]
        private int _level = 1;
        [SerializeField]
        private string _itemId;
        [SerializeField]
        private LocalizedString _name;
        [SerializeField]
        private LocalizedString _upgradedName;
        [SerializeField]
        private LocalizedString _description;
        [SerializeField]
        private LocalizedString _expeditionDescription;
        [SerializeField]
        private Sprite _buttonIcon;
        [SerializeField]
        private Sprite _iconJournal;
        [SerializeField]
        private LocalizedString _iconTerm;
        [SerializeField]
        private bool _isAvailable;
        [SerializeField]
        private List<int> _weights;
        [SerializeField]
        private CraftingOperation _createCost;
        [SerializeField]
        private List<CraftingOperation> _upgradeCosts;
        [SerializeField]
        private SystemEvent _createEvent;
        [SerializeField]
        private SystemEvent _interruptCraftingEvent;
        [SerializeField]
        private SystemEvent _upgradeEvent;
        [SerializeField]
        private SystemEvent _recyclingEvent;
        [SerializeField]
        private List<CraftingOperation> _recyclingCosts;

        public int MaxLevel
        {
            get { return _maxLevel; }
        }

        public string ItemId
        {
            get { return _itemId; }
        }

        public Sprite ButtonIcon
        {
            get
            {
                // Looks up a sprite by the assigned sprite's name, so a content sprite with that
                // name replaces the serialized one. The assigned sprite must be set, because its
                // name is read first.
                var sprite = ContentManager.GetSprite(_buttonIcon.name);
                if (sprite != null)
                {
                    return sprite;
                }
                else
                {
                    return _buttonIcon;
                }
            }
        }

        public int Level
        {
            get { return _level; }
        }

        public bool IsAvailable
        {
            get { return _isAvailable; }
        }

        public LocalizedString Name
        {
            get { return _name; }
        }

        public LocalizedString UpgradedName
        {
            get { return _upgradedName; }
        }

        public LocalizedString Description
        {
            get { return _description; }
        }

        public LocalizedString ExpeditionDescription
        {
            get { return _expeditionDescription; }
        }

        public List<int> Weights
        {
            get { return _weights; }
        }

        public int BaseWeight
        {
            get
            {
                // For an empty list the error is logged, and the read of index 0 then throws
                // ArgumentOutOfRangeException.
                if(_weights.Count == 0)
                {
                    Debug.LogError("No weights defined for item " + (string)_name);
                }
                return _weights[0];
            }
        }

        public List<CraftingOperation> RecyclingCosts
        {
            get
            {
                return _recyclingCosts;
            }
        }

        public SystemEvent RecyclingEvent
        {
            get
            {
                return _recyclingEvent;
            }
        }

        public SystemEvent UpgradeEvent
        {
            get { return _upgradeEvent; }
        }

        public SystemEvent CreateEvent
        {
            get { return _createEvent; }
        }

        public List<CraftingOperation> UpgradeCosts
        {
            get
            {
                return _upgradeCosts;
            }
        }

        public CraftingOperation CreateCost
        {
            get
            {
                return _createCost;
            }
        }

        public Sprite IconJournal
        {
            get
            {
                // Uses the same name-based lookup and fallback as ButtonIcon.
                var sprite = ContentManager.GetSprite(_iconJournal.name);
                if (sprite != null)
                {
                    return sprite;
                }
                else
                {
                    return _iconJournal;
                }
            }
        }

        public SystemEvent InterruptCraftingEvent
        {
            get
            {
                return _interruptCraftingEvent;
            }
        }

        public LocalizedString IconTerm => _iconTerm;
    }
}
