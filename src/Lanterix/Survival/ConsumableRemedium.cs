/*
 * Keeps a consumable item's amount as a float in serialized runtime data, checked against limits
 * from its static data, and saves that runtime data as JSON through the save event it registers
 * with while enabled. Adding clamps to an optional maximum and removing floors at zero. A
 * planned-consumption value reserves part of the stock: locking raises it, unlocking lowers it,
 * and the lock checks and the remove-and-report path count only the unreserved part.
 * SetAmountBasedOnPlannedConsumption turns the reservation into a real deduction. Upgrades are
 * refused, and the parameterless overrides work on a whole unit of 1.
 */
using RG.Core.SaveSystem;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    /// <summary>
    /// Holds base data about consumable item. Allows for modification of this data / given consumable object.
    /// This object is not changed through upgrades. Changes made to this object will be carried to every save and a new game (for specific consumble)
    /// </summary>
    [CreateAssetMenu(menuName = "60 Lanterix!/Crafting/New Consumable Remedium", fileName = "New Consumable Remedium")]
    public class ConsumableRemedium : IItem, ISaveable
    {
        /// <summary>
        /// Author-set limits and starting values; nothing in this class writes to them.
        /// </summary>
        [SerializeField]
        private ConsumableStaticData _staticData;
        [SerializeField]
        private ConsumableRuntimeData _runtimeData;

        private const float WHOLE_CONSUMABLE_AMOUNT = 1.0f;

        //------------------ PROPERTIES ------------------//

        public override IItemStaticData BaseStaticData { get { return _staticData; } }
        public override IItemRuntimeData BaseRuntimeData { get { return _runtimeData; } }
        public ConsumableStaticData StaticData { get { return _staticData; } }
        public ConsumableRuntimeData RuntimeData { get { return _runtimeData; } }
        
        //------------------ PUBLIC METHODS ------------------//

        public override void CreateNewRuntimeData()
        {
            // Replaces the runtime data with a fresh object, so any amount and reservation held
            // before are dropped.
            _runtimeData = new ConsumableRuntimeData();
        }

        /// <summary>
        /// Registration here pairs with unregistration in OnDestroy, so the object takes part in
        /// saves while it exists.
        /// </summary>
        private void OnEnable()
        {
            Register();
        }

        private void OnDestroy()
        {
            Unregister();
        }

        /// <summary>
        /// Always false; callers are expected to check this before Upgrade or Downgrade, which
        /// throw.
        /// </summary>
        public override bool IsUpgradable()
        {
            return false;
        }

        public override void Upgrade()
        {
            throw new UnityException("Cannot use Upgrade method in consumable object");
        }

        public override void Downgrade()
        {
            throw new UnityException("Cannot use Downgrade method in consumable object");
        }

        public InfluencesList GetInfluencesForCurrentLevel()
        {
            // Level is one-based: level 1 reads entry 0 of InfluencesLevel. The list needs at
            // least Level entries and Level must be at least 1, or the list indexer throws.
            return _staticData.InfluencesLevel[_runtimeData.Level - 1];
        }

        /// <summary>
        /// Add given amount to runtime data. If amount is exceeding set up Max amount then it will be set as max value.
        /// </summary>
        /// <param name="amount"></param>
        public void Add(float amount)
        {
            _runtimeData.Amount += amount;
            if(_staticData.UseMaxAmount)
            {
                // Example: Amount 4 and Add(3) with MaxAmount 5 gives 7 and then 5; with
                // UseMaxAmount off it stays at 7.
                _runtimeData.Amount = Mathf.Min(_runtimeData.Amount, _staticData.MaxAmount);
            }
        }

        public void Remove(float amount)
        { 
            _runtimeData.Amount -= amount;
            // Floors at zero, e.g. Amount 0.5 minus 1 becomes 0; the planned consumption is not
            // adjusted here.
            _runtimeData.Amount = Mathf.Max(0f, _runtimeData.Amount);
        }

        public float RemoveAndGetRemovedAmount(float amount)
        {
            // Only stock not reserved by planned consumption can be taken. Example: Amount 5,
            // PlannedConsumption 2 and a request of 4 give 3 available, so Amount drops to 2 and 3
            // is returned; a request of 2 would take 2 and leave Amount 3.
            float currentAmount = _runtimeData.Amount - _runtimeData.PlannedConsumption;
            if(currentAmount < amount)
            {
                _runtimeData.Amount -= currentAmount;
                return currentAmount;
            }
            else
            {
                _runtimeData.Amount -= amount;
                return amount;
            }
        }

        public void SetAmountBasedOnPlannedConsumption()
        {
            // Amount is lowered before the reservation is cleared. Example: Amount 5 with 2
            // planned becomes Amount 3 with 0 planned.
            _runtimeData.Amount -= _runtimeData.PlannedConsumption;
            _runtimeData.PlannedConsumption = 0;
        }

        public override void Use()
        {
            // Subtracts ConsumeRatio with no floor and no reservation check, unlike Remove.
            _runtimeData.Amount -= _staticData.ConsumeRatio;
        }

        public override void InitializeWithDefaultData()
        {
            base.InitializeWithDefaultData();
            // The starting amount is copied from the static data after the base initialization has
            // run.
            _runtimeData.Amount = _staticData.Amount;
        }

        public override void Remove()
        {
            Remove(WHOLE_CONSUMABLE_AMOUNT);
        }

        public override void Add()
        {
            Add(WHOLE_CONSUMABLE_AMOUNT);
        }

        public override void Lock()
        {
            Lock(WHOLE_CONSUMABLE_AMOUNT);
        }

        public override void Unlock()
        {
            Unlock(WHOLE_CONSUMABLE_AMOUNT);
        }

        public override bool IsLockable()
        {
            return CanLock(WHOLE_CONSUMABLE_AMOUNT);
        }

        public bool CanLock(float amount)
        {
            // Example: Amount 3 with 2 planned gives true for CanLock(1) and false for
            // CanLock(1.5).
            return (_runtimeData.Amount - _runtimeData.PlannedConsumption) >= amount;
        }

        public void Lock(float amount)
        {
            // A lock that doesn't fit is ignored silently, so callers that need the outcome must
            // ask CanLock first.
            if (CanLock(amount))
            {
                _runtimeData.PlannedConsumption += amount;
            }
        }

        public void Unlock(float amount)
        {
            // Unlocking more than is reserved is ignored rather than clamped: with 1 planned,
            // Unlock(2) leaves 1.
            if (_runtimeData.PlannedConsumption - amount >= 0)
            {
                _runtimeData.PlannedConsumption -= amount;
            }
        }

        #region SAVE & LOADING
            
        public string Serialize()
        {
            // Only the runtime data is written; the static data stays with the asset.
            return JsonUtility.ToJson(_runtimeData);
        }

        public void Deserialize(string jsonData)
        {
            // JsonUtility builds a new runtime object and writes its fields directly, so the
            // PlannedConsumption setter's clamp is not applied to loaded values.
            _runtimeData = JsonUtility.FromJson<ConsumableRuntimeData>(jsonData);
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
            get
            {
                // The save identity is the inherited Guid.
                return Guid;
            }
        }

        public void ResetData()
        {
            // Resetting goes through the same default initialization used for a first start.
            InitializeWithDefaultData();
        }

        #endregion
    }
}
