/*
 * Durable item asset that adds durability and damage tracking to the shared item behaviour through
 * ItemRuntimeData. That class's Durability setter moves the item between normal, damaged and
 * unavailable. Level changes reset or cap durability from the per-level durability list, Use wears
 * it down by one, and Add either repairs or reinitializes the item. OnEnable registers the asset
 * with the save event, so its runtime data is written and restored as JSON.
 */
using RG.Core.SaveSystem;
using RG.Lanterix.Common;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    [CreateAssetMenu(menuName = "60 Lanterix!/Crafting/New Item", fileName = "New Item")]
    public class Item : IItem, ISaveable
    {
        [SerializeField]
        private ItemStaticData _staticData;
        [SerializeField]
        private ItemRuntimeData _runtimeData;

        /// <summary>
        /// Durability lost on each Use call.
        /// </summary>
        private const int DEFAULT_DURABAILITY_USE = 1;

        public override IItemStaticData BaseStaticData
        {
            get { return _staticData; }
        }

        public override IItemRuntimeData BaseRuntimeData
        {
            get { return _runtimeData; }
        }

        public ItemStaticData StaticData
        {
            get { return _staticData; }
        }

        public ItemRuntimeData RuntimeData
        {
            get { return _runtimeData; }
        }

        public override void CreateNewRuntimeData()
        {
            _runtimeData = new ItemRuntimeData();
        }

        private void OnEnable()
        {
            // Registers whenever the asset is enabled, so _saveEvent must be assigned on the asset
            // or this throws.
            Register();
        }

        public virtual void SetDamage()
        {
            // The Durability setter runs first. On an undamaged item it marks the item damaged at
            // 0. On an already damaged item it also clears availability before the flag below is
            // set back to true.
            _runtimeData.Durability = 0;
            _runtimeData.IsDamaged = true;
        }

        public void Repair()
        {
            // Clearing the flag before the durability write means a positive value leaves the item
            // undamaged. A value of 0 or less then marks it damaged instead of unavailable.
            _runtimeData.IsDamaged = false;
            _runtimeData.Durability = _staticData.Durabilites[_runtimeData.Level - 1];
        }

        public override bool IsUpgradable()
        {
            return _runtimeData.Level < _staticData.MaxLevel && !_runtimeData.IsDamaged && _runtimeData.IsAvailable;
        }

        public override void Upgrade()
        {
            // Upgrading refills durability to the new level's maximum: going from level 1 to level
            // 2 reads Durabilites[1].
            _runtimeData.Level++;
            _runtimeData.Durability = _staticData.Durabilites[_runtimeData.Level - 1];
        }

        public override void Downgrade()
        {
            _runtimeData.Level--;
            if (_runtimeData.Level < 1)
            {
                _runtimeData.Level = 1;
            }
            // Durability is only lowered to the new level's maximum, never raised.
            if (_runtimeData.Durability > _staticData.Durabilites[_runtimeData.Level - 1])
            {
                _runtimeData.Durability = _staticData.Durabilites[_runtimeData.Level - 1];
            }
        }

        public CraftingOperation GetRepairCostsForCurrentLevel()
        {
            return _staticData.RepairCost[_runtimeData.Level - 1];
        }

        public override bool IsDamaged()
        {
            return RuntimeData.IsDamaged;
        }

        public override void Use()
        {
            UseItem(DEFAULT_DURABAILITY_USE);
        }

        public virtual void UseItem(int value)
        {
            // The setter enforces the limits. With 1 left, one use drops durability to 0 and marks
            // the item damaged; another use takes it to -1, clears the damage flag and makes the
            // item unavailable.
            _runtimeData.Durability -= value;
        }

        public override void InitializeWithDefaultData()
        {
            base.InitializeWithDefaultData();

            // This runs on fresh runtime data, so the setter sees an undamaged item; the static
            // IsDamaged flag then overrides whatever the setter chose.
            _runtimeData.Durability = _staticData.Durability;
            _runtimeData.IsDamaged = _staticData.IsDamaged;
        }

        public override void Remove()
        {
            _runtimeData.IsAvailable = false;
        }

        public override void Add()
        {
            // A repair restores the static starting durability, not the per-level value from
            // Durabilites, and keeps the current level.
            if (_runtimeData.IsAvailable) // Just repair if it's broken
            {
                _runtimeData.Durability = _staticData.Durability;
                _runtimeData.IsDamaged = false;
            }
            else // If it's not available => new item
            {
                // Reinitializing replaces the runtime data, so the level returns to the static
                // starting level.
                InitializeWithDefaultData();
            }

            _runtimeData.IsAvailable = true;
        }

        #region Save System

        public string Serialize()
        {
            return JsonUtility.ToJson(_runtimeData);
        }

        public void Deserialize(string jsonData)
        {
            // FromJsonOverwrite writes the serialized fields straight into the existing object.
            // The Durability setter's rules therefore do not run on load, and _runtimeData must
            // not be null.
            JsonUtility.FromJsonOverwrite(jsonData, _runtimeData);
        }

        public void Register()
        {
            _saveEvent.RegisterListener(this);
        }

        public void Unregister()
        {
            _saveEvent.UnregisterListener(this);
        }

        public string ID
        {
            get { return Guid; }
        }

        public void ResetData()
        {
            InitializeWithDefaultData();
        }

        #endregion
    }
}
