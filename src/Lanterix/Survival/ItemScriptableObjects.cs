/*
 * Durability data for Item. The static part holds starting durability, a damage flag, and
 * per-level repair costs and durability limits. The runtime part holds current durability, whose
 * setter turns the first drop to zero into damage and a second one into loss of the item.
 */
using RG.Lanterix.Common;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    [System.Serializable]
    public class ItemStaticData : IItemStaticData
    {
        [SerializeField]
        private int _durability;
        [SerializeField]
        private bool _isDamaged;
        [SerializeField]
        private List<CraftingOperation> _repairCost;
        [SerializeField]
        private EventEditor.SystemEvent _repairEvent;
        [SerializeField]
        private List<int> _durabilites;
        [SerializeField]
        private Sprite _damageIcon;

        public int Durability
        {
            get { return _durability; }
        }

        public bool IsDamaged
        {
            get { return _isDamaged; }
        }

        public List<CraftingOperation> RepairCost
        {
            get
            {
                return _repairCost;
            }
        }

        public EventEditor.SystemEvent RepairEvent
        {
            get
            {
                return _repairEvent;
            }
        }

        public List<int> Durabilites
        {
            get { return _durabilites; }
        }

        public Sprite DamagedIcon
        {
            get
            {
                // Uses the same name-based lookup and fallback as the other icon getters.
                var sprite = ContentManager.GetSprite(_damageIcon.name);
                if(sprite != null)
                {
                    return sprite;
                }
                else
                {
                    return _damageIcon;
                }
            }
        }
    }

    [System.Serializable]
    public class ItemRuntimeData : IItemRuntimeData
    {
        [SerializeField]
        private int _durability;
        [SerializeField]
        private bool _isDamaged;

        public int Durability
        {
            get
            {
                return _durability;
            }
            set
            {
                // The value is stored before the checks, so a lost item keeps its negative
                // durability while a newly damaged one is clamped to 0.
                _durability = value;

                // At 0 or below, an undamaged item becomes damaged, and an already damaged one
                // stops being damaged and becomes unavailable. Any positive value clears the
                // damage flag.
                if (value <= 0)
                {
                    if (_isDamaged)
                    {
                        _isDamaged = false;
                        _isAvailable = false;
                    }
                    else
                    {
                        _isDamaged = true;
                        _durability = 0;
                    }
                }
                else if (_isDamaged)
                {
                    _isDamaged = false;
                }
            }
        }

        public bool IsDamaged
        {
            get { return _isDamaged; }
            set { _isDamaged = value; }
        }
    }
}
