/*
 * Implements a ship system whose settings come from StaticSimpleData and whose level and active
 * flag live in RuntimeSimpleData. The asset registers with a SaveEvent when enabled and
 * unregisters on destroy. Through ISaveable it writes the runtime data to JSON and replaces it on
 * load. Level changes and availability read or write the runtime data, and limits and costs come
 * from the static data.
 */
using RG.Core.Base;
using RG.Core.SaveSystem;
using RG.Lanterix.EventEditor;
#pragma warning disable 0649

using UnityEngine;
using I2.Loc;

namespace RG.Lanterix.Survival
{
    [CreateAssetMenu(menuName = "60 Lanterix!/Systems/Simple System")]
    public class SimpleSystem : ShipSystem, ISaveable
    {
        [SerializeField] private SaveEvent _saveEvent;
        private const string PREFIX = "system";

        [SerializeField] protected StaticSimpleData _staticData;
        [SerializeField] protected RuntimeSimpleData _runtimeData;

        private void OnEnable()
        {
            Register();
        }

        private void OnDestroy()
        {
            Unregister();
        }

        public override LocalizedString Name
        {
            get { return _staticData.Name; }
        }

        /// <summary>
        /// Resolves to the Guid from the base class, which uses the "system" prefix.
        /// </summary>
        public override string Id
        {
            get { return ID; }
        }

        public override int SystemLevel
        {
            get { return _runtimeData.SystemLevel; }
            set { _runtimeData.SystemLevel = value; }
        }

        public override bool IsUpgradable
        {
            // With MaxLevel 3, levels 1 and 2 can be upgraded and level 3 cannot.
            get { return _runtimeData.SystemLevel < _staticData.MaxLevel; }
        }

        public override Sprite Icon
        {
            get { return _staticData.Icon; }
        }

        public override SystemEvent UpgradeEvent
        {
            get { return _staticData.UpgradeEvent; }
        }

        public override CraftingOperation GetUpgradeCostForCurrentLevel()
        {
            // Level 1 reads UpgradeCosts[0], so the array needs an entry for each level the system
            // can be upgraded from.
            return _staticData.UpgradeCosts[_runtimeData.SystemLevel - 1];
        }

        /// <summary>
        /// Raises the level by one. The upper bound is exposed through IsUpgradable.
        /// </summary>
        public override void Upgrade()
        {
            _runtimeData.SystemLevel++;
        }

        public override bool IsAvailable
        {
            get { return _runtimeData.IsActive; }
            set { _runtimeData.IsActive = value; }
        }

        public override void SetDisabledReason(LocalizedString title, LocalizedString reason)
        {
            // Blocked reasons are not shown. A warning is logged only when either term is
            // non-empty.
            if (!string.IsNullOrEmpty(title.mTerm) || !string.IsNullOrEmpty(reason.mTerm))
            {
                Debug.LogWarning($"{name} System does not implements displaying blocked reason.");
            }
        }

        public override void Downgrade()
        {
            _runtimeData.SystemLevel--;
        }

        public override int MaxLevel()
        {
            return _staticData.MaxLevel;
        }

        public override bool IsFocusedByDesign
        {
            get { return false; }
        }

        public override bool AvailableInCraftingDuringExpedition
        {
            get { return _staticData.AvailableInCraftingDuringExpedition; }
        }


        public string Serialize()
        {
            return JsonUtility.ToJson(_runtimeData);
        }

        /// <summary>
        /// Replaces the whole runtime object, so code holding the old _runtimeData sees none of the
        /// loaded values.
        /// </summary>
        public void Deserialize(string jsonData)
        {
            _runtimeData = JsonUtility.FromJson<RuntimeSimpleData>(jsonData);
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

        /// <summary>
        /// A fresh, inactive system at level 1.
        /// </summary>
        public void ResetData()
        {
            _runtimeData = new RuntimeSimpleData();
            _runtimeData.IsActive = false;
            _runtimeData.SystemLevel = 1;
        }

        public override string GuidPrefix
        {
            get { return PREFIX; }
        }
    }
}
