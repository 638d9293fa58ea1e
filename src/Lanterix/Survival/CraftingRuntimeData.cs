/*
 * Holds the crafting system's mutable state: activity and repair flags, level, timers, the planned
 * and ongoing actions, and the terms shown when crafting is blocked. The properties expose the
 * fields directly, without checks. LockCraftingResources and UnlockCraftingResources reserve and
 * release the player's resources for the planned action's cost through ItemManager. A flag guards
 * them so each acts once per lock cycle. GetCurrentCraftingOperation returns the same cost without
 * locking anything.
 */
using System;
using I2.Loc;
using RG.Lanterix.Common;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    [Serializable]
    public class CraftingRuntimeData
    {
        #region Fields

        /// <summary>
        /// CraftingData exposes _isActive as ShipSystem.IsAvailable, and ResetData seeds it and
        /// _isRepaired from static data.
        /// </summary>
        [SerializeField] private bool _isActive;
        [SerializeField] private bool _isRepaired;
        [SerializeField] private bool _isPlanned;
        [SerializeField] private bool _isOngoing;
        [SerializeField] private bool _shouldReactivate;
        [Tooltip("Is system currently focused by desig ? Sets lamp color to blinking yellow.")]
        [SerializeField] private bool _isFocusedByDesign;
        /// <summary>
        /// Levels start at 1 because upgrade costs are indexed by level minus one.
        /// </summary>
        [SerializeField] private int _craftingLevel = 1;
        /// <summary>
        /// The disabled panel shows remaining time as _craftingTotalTime minus
        /// _craftingCurrentTime.
        /// </summary>
        [SerializeField] private int _craftingTotalTime;
        [SerializeField] private int _craftingCurrentTime;
        /// <summary>
        /// The planned and ongoing actions are separate instances, so editing the plan through this
        /// object does not change the action in progress.
        /// </summary>
        [SerializeField] private OngoingCraftingActionData _plannedCraftingActionData = new OngoingCraftingActionData();
        [SerializeField] private OngoingCraftingActionData _ongoingCraftingActionData = new OngoingCraftingActionData();
        /// <summary>
        /// Unity does not serialize this field and the save wrapper does not include it, so it is
        /// never restored from stored data and reflects only locks taken at run time.
        /// </summary>
        private bool _lockedCraftingResources;
        [Tooltip("Term containing description for blocked expedition panel content for current block reason.")] 
        [SerializeField] private LocalizedString _blockedPanelTitleTerm;
        [Tooltip("Term containing description for blocked expedition panel content for current block reason.")] 
        [SerializeField] private LocalizedString _blockedPanelDescriptionTerm;

        #endregion

        #region Properties

        public bool IsActive
        {
            get => _isActive;
            set => _isActive = value;
        }

        public bool IsOngoing
        {
            get => _isOngoing;
            set => _isOngoing = value;
        }

        public OngoingCraftingActionData PlannedCraftingActionData
        {
            get => _plannedCraftingActionData;
            set => _plannedCraftingActionData = value;
        }

        public OngoingCraftingActionData OngoingCraftingActionData
        {
            get => _ongoingCraftingActionData;
            set => _ongoingCraftingActionData = value;
        }

        public bool IsRepaired
        {
            get => _isRepaired;
            set => _isRepaired = value;
        }

        public int CraftingLevel
        {
            get => _craftingLevel;
            set => _craftingLevel = value;
        }

        public bool IsPlanned
        {
            get => _isPlanned;
            set => _isPlanned = value;
        }

        public bool ShouldReactivate
        {
            get => _shouldReactivate;
            set => _shouldReactivate = value;
        }

        public int CraftingTotalTime
        {
            get => _craftingTotalTime;
            set => _craftingTotalTime = value;
        }

        public int CraftingCurrentTime
        {
            get => _craftingCurrentTime;
            set => _craftingCurrentTime = value;
        }

        public LocalizedString BlockedPanelTitleTerm
        {
            get => _blockedPanelTitleTerm;
            set => _blockedPanelTitleTerm = value;
        }

        public LocalizedString BlockedPanelDescriptionTerm
        {
            get => _blockedPanelDescriptionTerm;
            set => _blockedPanelDescriptionTerm = value;
        }

        public bool IsFocusedByDesign
        {
            get => _isFocusedByDesign;
            set => _isFocusedByDesign = value;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Locks each resource of the planned action's cost once; a second call before Unlock
        /// returns early, so the same cost is not locked twice. RECYCLE and NONE lock nothing but
        /// still set the flag.
        /// </summary>
        public void LockCraftingResources()
        {
            if (_lockedCraftingResources)
                return;
            
            _lockedCraftingResources = true;
            switch (PlannedCraftingActionData.PlannedCraftingAction)
            {
                case EPlannedCraftingAction.NONE:
                    break;
                case EPlannedCraftingAction.CRAFT:
                    // CRAFT expects the planned Item to be set, and the cost comes from that
                    // item's create cost.
                    CraftingOperation createCost = PlannedCraftingActionData.Item.GetCreateCost();
                    for (int j = 0; j < createCost.Resources.Count; j++)
                    {
                        Singleton<ItemManager>.Instance.GetPlayerResources().Lock(createCost.Resources[j]);
                    }
                    break;
                case EPlannedCraftingAction.RECYCLE:
                    break;
                case EPlannedCraftingAction.REPAIR:
                    // REPAIR expects the planned target to be a concrete Item, because the
                    // explicit cast throws InvalidCastException for any other IItem.
                    CraftingOperation costForCurrentLevel = ((Item)PlannedCraftingActionData.Item).GetRepairCostsForCurrentLevel();
                    for (int j = 0; j < costForCurrentLevel.Resources.Count; j++)
                    {
                        Singleton<ItemManager>.Instance.GetPlayerResources().Lock(costForCurrentLevel.Resources[j]);
                    }
                    break;
                case EPlannedCraftingAction.UPGRADE:
                    // An upgrade can target either an item or a ship system; the item wins when
                    // both are set, and when neither is set nothing is locked.
                    if (PlannedCraftingActionData.Item != null)
                    {
                        CraftingOperation upgradeCostForCraftable =
                            PlannedCraftingActionData.Item.GetUpgradeCostForCurrentLevel();
                        for (int j = 0; j < upgradeCostForCraftable.Resources.Count; j++)
                        {
                            Singleton<ItemManager>.Instance.GetPlayerResources()
                                .Lock(upgradeCostForCraftable.Resources[j]);
                        }
                    }
                    else if (PlannedCraftingActionData.System != null)
                    {
                        CraftingOperation upgradeCostForCurrentLevel =
                            PlannedCraftingActionData.System.GetUpgradeCostForCurrentLevel();
                        for (int j = 0; j < upgradeCostForCurrentLevel.Resources.Count; j++)
                        {
                            Singleton<ItemManager>.Instance.GetPlayerResources()
                                .Lock(upgradeCostForCurrentLevel.Resources[j]);
                        }
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Returns the cost the planned action would use, with the same item-before-system order as
        /// the lock methods. It returns null for NONE or a missing target, and it has no default
        /// case, so an unlisted action value also returns null.
        /// </summary>
        public CraftingOperation GetCurrentCraftingOperation()
        {
            switch (PlannedCraftingActionData.PlannedCraftingAction)
            {
                case EPlannedCraftingAction.NONE:
                    break;
                    case EPlannedCraftingAction.CRAFT:
                        if (PlannedCraftingActionData.Item != null)
                        {
                            return PlannedCraftingActionData.Item.GetCreateCost();
                        }
                        break;
                    case EPlannedCraftingAction.RECYCLE:
                        if (PlannedCraftingActionData.Item != null)
                        {
                            return PlannedCraftingActionData.Item.GetRecyclingCostForCurrentLevel();
                        }
                        break;
                    case EPlannedCraftingAction.REPAIR:
                        if (PlannedCraftingActionData.Item != null)
                        {
                            return ((Item)PlannedCraftingActionData.Item).GetRepairCostsForCurrentLevel();
                        }
                        break;
                    case EPlannedCraftingAction.UPGRADE:
                        if (PlannedCraftingActionData.Item != null)
                        {
                            return PlannedCraftingActionData.Item.GetUpgradeCostForCurrentLevel();
                        }
                        else if (PlannedCraftingActionData.System != null)
                        {
                            return PlannedCraftingActionData.System.GetUpgradeCostForCurrentLevel();
                        }
                        break;
            }

            return null;
        }

        /// <summary>
        /// Mirrors LockCraftingResources but recomputes the cost at call time instead of storing
        /// what was locked. It therefore releases the same resources only while the planned action,
        /// its target and that target's level are unchanged since the lock. It returns early when
        /// nothing is locked.
        /// </summary>
        public void UnlockCraftingResources()
        {
            if (!_lockedCraftingResources)
                return;
            _lockedCraftingResources = false;
            switch (PlannedCraftingActionData.PlannedCraftingAction)
            {
                case EPlannedCraftingAction.NONE:
                    break;
                case EPlannedCraftingAction.CRAFT:
                    CraftingOperation createCost = PlannedCraftingActionData.Item.GetCreateCost();
                    for (int j = 0; j < createCost.Resources.Count; j++)
                    {
                        Singleton<ItemManager>.Instance.GetPlayerResources().Unlock(createCost.Resources[j]);
                    }
                    break;
                case EPlannedCraftingAction.RECYCLE:
                    break;
                case EPlannedCraftingAction.REPAIR:
                    CraftingOperation costForCurrentLevel = ((Item)PlannedCraftingActionData.Item).GetRepairCostsForCurrentLevel();
                    for (int j = 0; j < costForCurrentLevel.Resources.Count; j++)
                    {
                        Singleton<ItemManager>.Instance.GetPlayerResources().Unlock(costForCurrentLevel.Resources[j]);
                    }
                    break;
                case EPlannedCraftingAction.UPGRADE:
                    if (PlannedCraftingActionData.Item != null)
                    {
                        CraftingOperation upgradeCostForCraftable =
                            PlannedCraftingActionData.Item.GetUpgradeCostForCurrentLevel();
                        for (int j = 0; j < upgradeCostForCraftable.Resources.Count; j++)
                        {
                            Singleton<ItemManager>.Instance.GetPlayerResources()
                                .Unlock(upgradeCostForCraftable.Resources[j]);
                        }
                    }
                    else if (PlannedCraftingActionData.System != null)
                    {
                        CraftingOperation upgradeCostForCurrentLevel =
                            PlannedCraftingActionData.System.GetUpgradeCostForCurrentLevel();
                        for (int j = 0; j < upgradeCostForCurrentLevel.Resources.Count; j++)
                        {
                            Singleton<ItemManager>.Instance.GetPlayerResources()
                                .Unlock(upgradeCostForCurrentLevel.Resources[j]);
                        }
                    }

                    break;
                default:
                    // Unlike GetCurrentCraftingOperation, an unlisted action value throws here.
                    throw new ArgumentOutOfRangeException();
            }
        }

        #endregion
    }
}
