using RG.Core.SaveSystem;
using RG.Lanterix.EventEditor;
#pragma warning disable 0649

using UnityEngine;
using I2.Loc;

namespace RG.Lanterix.Survival
{
    /// <summary>
    /// The environment suit system. Its level opens the expedition's equipment slots, and it is
    /// inactive while the suit is away on an expedition. The runtime state is saved through the save
    /// event.
    /// </summary>
    [CreateAssetMenu(menuName = "60 Lanterix!/Systems/Suit Data")]
    public class SuitData : ShipSystem, ISaveable
    {
        [SerializeField] private SaveEvent _saveEvent;
        private const string PREFIX = "system_suit";

        [SerializeField] private StaticSimpleData _staticData = new StaticSimpleData();
        [SerializeField] private RuntimeSimpleData _runtimeData = new RuntimeSimpleData();

        public StaticSimpleData StaticData => _staticData;

        public RuntimeSimpleData RuntimeData => _runtimeData;

        /// <summary>
        /// The suit's level is the system's level.
        /// </summary>
        public int SuitLevel => _runtimeData.SystemLevel;

        private void OnEnable()
        {
            Register();
        }

        private void OnDestroy()
        {
            Unregister();
        }

        public override LocalizedString Name => _staticData.Name;

        public override string Id => ID;

        public override int SystemLevel
        {
            get { return _runtimeData.SystemLevel; }
            set { _runtimeData.SystemLevel = value; }
        }

        public override bool IsUpgradable => _runtimeData.SystemLevel < _staticData.MaxLevel;

        public override Sprite Icon => _staticData.Icon;

        public override SystemEvent UpgradeEvent => _staticData.UpgradeEvent;

        /// <summary>
        /// Costs are indexed from level 1, as for the other systems.
        /// </summary>
        public override CraftingOperation GetUpgradeCostForCurrentLevel()
        {
            return _staticData.UpgradeCosts[_runtimeData.SystemLevel - 1];
        }

        public override void Upgrade()
        {
            _runtimeData.SystemLevel++;
        }

        public override bool IsAvailable
        {
            get { return _runtimeData.IsActive; }
            set { _runtimeData.IsActive = value; }
        }

        /// <summary>
        /// The suit has no panel to show a disabled reason, so a non-empty term only logs a warning.
        /// </summary>
        public override void SetDisabledReason(LocalizedString title, LocalizedString reason)
        {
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

        public override bool IsFocusedByDesign => false;

        public override bool AvailableInCraftingDuringExpedition => _staticData.AvailableInCraftingDuringExpedition;

        public string Serialize()
        {
            return JsonUtility.ToJson(_runtimeData);
        }

        public void Deserialize(string jsonData)
        {
            _runtimeData = JsonUtility.FromJson<RuntimeSimpleData>(jsonData);
        }

        public void Register()
        {
            if (_saveEvent)
            {
                _saveEvent.RegisterListener(this);
            }
        }

        public void Unregister()
        {
            if (_saveEvent)
            {
                _saveEvent.UnregisterListener(this);
            }
        }

        public string ID => Guid;

        /// <summary>
        /// Starts a new game inactive at level 1, like the other simple systems; an event enables it.
        /// </summary>
        public void ResetData()
        {
            _runtimeData = new RuntimeSimpleData();
            _runtimeData.IsActive = false;
            _runtimeData.SystemLevel = 1;
        }

        public override string GuidPrefix => PREFIX;
    }
}
