/*
 * Holds the crafting station's configuration and live state as a ship system asset, and saves and
 * restores that state through a save event. Authored values live in _staticData and mutable values
 * in _runtimeData. The ShipSystem overrides read and write the runtime level and availability, and
 * take limits, costs and icons from the static side. Serialize flattens runtime data into a
 * CraftingDataWrapper and replaces the planned and ongoing item or system references with ID
 * strings. Deserialize resolves those IDs back to objects through _saveEvent. The asset registers
 * itself with _saveEvent on enable, and ResetData rebuilds runtime state from the static defaults.
 */
using System;
using I2.Loc;
using RG.Core.SaveSystem;
using RG.Lanterix.Common;
using RG.Lanterix.EventEditor;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    [CreateAssetMenu(menuName = "60 Lanterix!/Crafting/Crafting Data")]
    public class CraftingData : ShipSystem, ISaveable
    {
        #region Editor Fields

        /// <summary>
        /// Serves both as the listener registry and as the ID-to-object lookup used when the
        /// planned and ongoing action targets are restored, so Deserialize needs it assigned.
        /// </summary>
        [SerializeField] private SaveEvent _saveEvent;
        private const string SYSTEM_ID = "system_crafting";

        #endregion

        #region Fields

        /// <summary>
        /// Authored defaults and limits; this class only reads them.
        /// </summary>
        [SerializeField] CraftingStaticData _staticData;
        /// <summary>
        /// Mutable state: Serialize writes it out, Deserialize overwrites it field by field, and
        /// ResetData replaces it with a new instance.
        /// </summary>
        [SerializeField] CraftingRuntimeData _runtimeData;

        #endregion

        #region Public Methods

        /// <summary>
        /// Object references cannot go into the JSON directly, so each action target is reduced to
        /// its item ID or system ID, with an empty string when that target is null. An empty ItemID
        /// is what makes Deserialize look up the system instead of an item.
        /// </summary>
        public string Serialize()
        {
            // Save only non-readonly fields.
            CraftingDataWrapper wrapper = new CraftingDataWrapper
            {
                IsActive = _runtimeData.IsActive,
                IsRepaired = _runtimeData.IsRepaired,
                IsPlanned = _runtimeData.IsPlanned,
                IsOngoing = _runtimeData.IsOngoing,
                ShouldReactive = _runtimeData.ShouldReactivate,
                IsFocusedByDesign = _runtimeData.IsFocusedByDesign,
                CraftingLevel = _runtimeData.CraftingLevel,
                CraftingTotalTime = _runtimeData.CraftingTotalTime,
                CraftingCurrentTime = _runtimeData.CraftingCurrentTime,
                BlockedPanelTitleTerm = _runtimeData.BlockedPanelTitleTerm,
                BlockedPanelDescriptionTerm = _runtimeData.BlockedPanelDescriptionTerm
            };

            // Create operation wrapper for planned crafting action.
            CraftingOperationWrapper plannedActionWrapper = new CraftingOperationWrapper
            {
                CraftingAction = _runtimeData.PlannedCraftingActionData.PlannedCraftingAction,
                ItemID = _runtimeData.PlannedCraftingActionData.Item != null
                    ? _runtimeData.PlannedCraftingActionData.Item.BaseStaticData.ItemId
                    : string.Empty,
                SystemID = _runtimeData.PlannedCraftingActionData.System != null
                    ? _runtimeData.PlannedCraftingActionData.System.Id
                    : string.Empty
            };
            wrapper.PlannedAction = plannedActionWrapper;

            // Create operation wrapper for ongoing crafting action.
            CraftingOperationWrapper ongoingActionWrapper = new CraftingOperationWrapper
            {
                CraftingAction = _runtimeData.OngoingCraftingActionData.PlannedCraftingAction,
                ItemID = _runtimeData.OngoingCraftingActionData.Item != null
                    ? _runtimeData.OngoingCraftingActionData.Item.BaseStaticData.ItemId
                    : string.Empty,
                SystemID = _runtimeData.OngoingCraftingActionData.System != null
                    ? _runtimeData.OngoingCraftingActionData.System.Id
                    : string.Empty
            };
            wrapper.OngoingAction = ongoingActionWrapper;

            return JsonUtility.ToJson(wrapper);
        }

        /// <summary>
        /// Copies the flat fields back first, then restores action targets only when the matching
        /// IsPlanned or IsOngoing flag is set; when a flag is false, the existing action data in
        /// _runtimeData is left as it was. A non-empty ItemID is looked up and cast to IItem;
        /// otherwise the SystemID is looked up and cast to ShipSystem.
        /// </summary>
        public void Deserialize(string jsonData)
        {
            CraftingDataWrapper wrapper = JsonUtility.FromJson<CraftingDataWrapper>(jsonData);

            _runtimeData.IsActive = wrapper.IsActive;
            _runtimeData.IsRepaired = wrapper.IsRepaired;
            _runtimeData.IsPlanned = wrapper.IsPlanned;
            _runtimeData.IsOngoing = wrapper.IsOngoing;
            _runtimeData.ShouldReactivate = wrapper.ShouldReactive;
            _runtimeData.IsFocusedByDesign = wrapper.IsFocusedByDesign;
            _runtimeData.CraftingLevel = wrapper.CraftingLevel;
            _runtimeData.CraftingTotalTime = wrapper.CraftingTotalTime;
            _runtimeData.CraftingCurrentTime = wrapper.CraftingCurrentTime;
            _runtimeData.BlockedPanelTitleTerm = wrapper.BlockedPanelTitleTerm;
            _runtimeData.BlockedPanelDescriptionTerm = wrapper.BlockedPanelDescriptionTerm;

            // Set planned crafting action.
            if (wrapper.IsPlanned)
            {
                _runtimeData.PlannedCraftingActionData.PlannedCraftingAction = wrapper.PlannedAction.CraftingAction;
                if (!string.IsNullOrEmpty(wrapper.PlannedAction.ItemID))
                {
                    // The explicit cast throws InvalidCastException if the object registered under
                    // this ID is not an IItem.
                    _runtimeData.PlannedCraftingActionData.Item =
                        (IItem)_saveEvent.GetReferenceObjectByID(wrapper.PlannedAction.ItemID);
                }
                else
                {
                    _runtimeData.PlannedCraftingActionData.System =
                        (ShipSystem)_saveEvent.GetReferenceObjectByID(wrapper.PlannedAction.SystemID);
                }
            }

            // Set ongoing crafting action.
            if (wrapper.IsOngoing)
            {
                _runtimeData.OngoingCraftingActionData.PlannedCraftingAction = wrapper.OngoingAction.CraftingAction;
                if (!string.IsNullOrEmpty(wrapper.OngoingAction.ItemID))
                {
                    _runtimeData.OngoingCraftingActionData.Item =
                        (IItem)_saveEvent.GetReferenceObjectByID(wrapper.OngoingAction.ItemID);
                }
                else
                {
                    _runtimeData.OngoingCraftingActionData.System =
                        (ShipSystem)_saveEvent.GetReferenceObjectByID(wrapper.OngoingAction.SystemID);
                }
            }
        }

        public void Register()
        {
            _saveEvent.RegisterListener(this);
        }

        public void Unregister()
        {
            _saveEvent.UnregisterListener(this);
        }

        /// <summary>
        /// The save identity is the base type's Guid, and Id below returns the same value.
        /// </summary>
        public string ID => Guid;

        /// <summary>
        /// Copies only IsActive and IsRepaired from static data; every other field takes the
        /// runtime class defaults, so the level goes back to 1, both timers to 0, and both action
        /// data objects become new instances.
        /// </summary>
        public void ResetData()
        {
            _runtimeData = new CraftingRuntimeData
            {
                IsActive = _staticData.IsActive,
                IsRepaired = _staticData.IsRepaired
            };
        }

        public CraftingStaticData StaticData => _staticData;

        public CraftingRuntimeData RuntimeData => _runtimeData;
        #endregion

        #region Unity Methods

        /// <summary>
        /// Registering on enable makes the asset a listener of _saveEvent whenever Unity enables
        /// it.
        /// </summary>
        private void OnEnable()
        {
            Register();
        }

        #endregion

        #region ShipSystem Implementation

        public override string Id => ID;

        public override int SystemLevel
        {
            get => _runtimeData.CraftingLevel;
            set => _runtimeData.CraftingLevel = value;
        }

        /// <summary>
        /// With MaxLevel 3, levels 1 and 2 are upgradable and level 3 is not.
        /// </summary>
        public override bool IsUpgradable => _runtimeData.CraftingLevel < _staticData.MaxLevel;

        /// <summary>
        /// Prefers a sprite that ContentManager looks up by the authored icon's name and falls back
        /// to the authored sprite when that lookup returns null. Because the lookup reads
        /// _staticData.Icon.name, an icon must be assigned.
        /// </summary>
        public override Sprite Icon
        {
            get
            {
                Sprite sprite = ContentManager.GetSprite(_staticData.Icon.name);
                if (sprite != null)
                    return sprite;
                return _staticData.Icon;
            }
        }

        public override SystemEvent UpgradeEvent => _staticData.UpgradeEvent;

        public override CraftingOperation GetUpgradeCostForCurrentLevel()
        {
            // Levels start at 1, so the cost array is indexed by level minus one: level 1 reads
            // UpgradeCosts[0] and level 3 reads UpgradeCosts[2]. The array needs one entry for
            // each level from which an upgrade can start.
            return _staticData.UpgradeCosts[_runtimeData.CraftingLevel - 1];
        }

        public override void Upgrade()
        {
            // Level changes are unbounded here; IsUpgradable reports whether another step stays
            // within MaxLevel.
            _runtimeData.CraftingLevel ++;
        }

        /// <summary>
        /// Availability is the runtime IsActive flag, so a value set here is saved with the rest of
        /// the runtime state.
        /// </summary>
        public override bool IsAvailable
        {
            get => _runtimeData.IsActive;
            set => _runtimeData.IsActive = value;
        }

        public override void Downgrade()
        {
            _runtimeData.CraftingLevel --;
        }

        public override int MaxLevel()
        {
            return _staticData.MaxLevel;
        }

        public override bool IsFocusedByDesign => _runtimeData.IsFocusedByDesign;

        public override bool AvailableInCraftingDuringExpedition => _staticData.AvailableInCraftingDuringExpedition;

        /// <summary>
        /// A term with an empty mTerm means no specific reason, so the static default title or
        /// description is stored instead. The stored terms are later shown by the disabled panel
        /// and written to saves.
        /// </summary>
        public override void SetDisabledReason(LocalizedString title, LocalizedString reason)
        {
            if (string.IsNullOrEmpty(title.mTerm))
                _runtimeData.BlockedPanelTitleTerm = _staticData.BlockedPanelDefaultTitleTerm;
            else
                _runtimeData.BlockedPanelTitleTerm = title;

            if (string.IsNullOrEmpty(reason.mTerm))
                _runtimeData.BlockedPanelDescriptionTerm = _staticData.BlockedPanelDefaultDescriptionTerm;
            else
                _runtimeData.BlockedPanelDescriptionTerm = reason;
        }

        #endregion

        #region ExplorerObject Implementation

        public override LocalizedString Name => _staticData.Name;

        #endregion
    }
}
