/*
 * Runs the crafting system's day cycle: at end of day it turns a planned action into an ongoing
 * one, advances or completes the ongoing one, and calls the view's repair and reset hooks. All
 * progress lives in the shared CraftingData.RuntimeData. Action data moves from
 * PlannedCraftingActionData (IsPlanned) to OngoingCraftingActionData (IsOngoing), and is then
 * replaced by a new empty instance. Completion and interruption both schedule a SystemEvent
 * through the Scheduler, unlock the item where allowed and zero the day counters. Static accessors
 * give other systems, such as expeditions, access to the first instance.
 */
using RG.Lanterix.Common;
using RG.Lanterix.EventEditor;
using System;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    public class CraftingManager : MonoBehaviour
    {
        /// <summary>
        /// The CraftingData below is the store that most methods here read and write; its
        /// RuntimeData holds the planned and ongoing action data, the two flags and the day
        /// counters.
        /// </summary>
        [Header( "References" )]
        [SerializeField] private CraftingData _craftingData;
        [SerializeField] private EndOfDayListenerList _endOfDayListenerList;
        [SerializeField] private Scheduler _scheduler;
        [SerializeField] private PlayerResources _availableResources;
        [SerializeField] private CraftingView _craftingView;
        /// <summary>
        /// Hidden by FinishCrafting once an action completes.
        /// </summary>
        [SerializeField] private GameObject _craftingDisplayPaper;
        [SerializeField] private ItemList _itemList;
        [SerializeField] private ShipSystem[] _systems;
        [SerializeField] private PlayerResources _playerResources;
        [SerializeField, Tooltip("Reference to Survival Data.")] private SurvivalData _survivalData;

        /// <summary>
        /// Holds the action that InterruptCraftingIfOngoing cancelled most recently;
        /// GetInterruptedOperation reads it and nothing in this class clears it.
        /// </summary>
        [SerializeField] private EPlannedCraftingAction _interruptedCraftingOperation;

        /// <summary>
        /// Set only by the first CraftingManager to run Awake; later instances still work on their
        /// own fields, but the static methods never reach them.
        /// </summary>
        private static CraftingManager _instance;
        /// <summary>
        /// Priority used for the "Reset" list; the three "PreEventSystems" handlers use 5, 6 and 7,
        /// and these values set their relative order within that list.
        /// </summary>
        private static int RESET_LISTENER_LIST_PRIORITY = 10;

        /// <summary>
        /// Registers starting (5), the view's repair (6) and finishing (7) in "PreEventSystems",
        /// and the view reset in "Reset", each tied to this instance.
        /// </summary>
        private void Awake()
        {
            // If singleton is not set, we declare ourselves as singleton.
            if ( _instance == null )
            {
                _instance = this;
            }

            // Validation code, we're checking if properly Crafting UI was assigned.
            // If not that's fine. We're probably on Dev scene.
            if ( _craftingView == null )
            {
                // Without a view none of the end-of-day handlers is registered, so this instance
                // is not part of the daily crafting cycle.
                return;
            }

            // Register completion event.
            _endOfDayListenerList.RegisterOnEndOfDay( SetCraftingActionEvent, "PreEventSystems", 5, this );

            // Register repair crafting event.
            _endOfDayListenerList.RegisterOnEndOfDay( _craftingView.RepairCrafting, "PreEventSystems", 6, this );

            // Reset the UI only in Reset list. This is done in order to prevent error logs related to deactivated game objects.
            _endOfDayListenerList.RegisterOnEndOfDay( _craftingView.ResetCraftingView, "Reset", RESET_LISTENER_LIST_PRIORITY, this );

            // Register FinishCrafting
            _endOfDayListenerList.RegisterOnEndOfDay( FinishCrafting, "PreEventSystems", 7, this );
        }

        /// <summary>
        /// Uses the same null check as Awake, so it only removes handlers that Awake registered,
        /// each by its method and list name.
        /// </summary>
        private void OnDestroy()
        {
            if ( _craftingView == null )
            {
                return;
            }

            _endOfDayListenerList.UnregisterOnEndOfDay( SetCraftingActionEvent, "PreEventSystems" );
            _endOfDayListenerList.UnregisterOnEndOfDay( _craftingView.RepairCrafting, "PreEventSystems" );
            _endOfDayListenerList.UnregisterOnEndOfDay( _craftingView.ResetCraftingView, "Reset" );
            _endOfDayListenerList.UnregisterOnEndOfDay( FinishCrafting, "PreEventSystems" );
        }

        /// <summary>
        /// Reads through _instance, so a CraftingManager must have run Awake first.
        /// </summary>
        public static bool IsCraftingOngoing()
        {
            return _instance._craftingData.RuntimeData.IsOngoing;
        }

        public static CraftingData GetCraftingSystem()
        {
            return _instance._craftingData;
        }

        /// <summary>
        /// Returns what InterruptCraftingIfOngoing last stored; before any interruption this is the
        /// serialized value.
        /// </summary>
        public static EPlannedCraftingAction GetInterruptedOperation()
        {
            return _instance._interruptedCraftingOperation;
        }

        /// <summary>
        /// Called when another system (Expedition) tries to interrupt item that is currently being crafted.
        /// </summary>
        /// <param name="item">Expedition's asset, ship module assets are not supported here, only expedition in-hand ones.</param>
        /// <returns>True if Expedition should continue with crafting. False if Crafting is over.</returns>
        public static bool InterruptCraftingIfOngoing( IItem item )
        {
            // With no manager, or when the item is not the one being crafted, nothing changes and
            // false is returned.
            if ( _instance == null )
                return false;

            // The comparison uses != on the IItem interface type, which is reference equality, so
            // only the exact ongoing item instance matches.
            if ( !_instance._craftingData.RuntimeData.IsOngoing || _instance._craftingData.RuntimeData.OngoingCraftingActionData.Item != item )
                return false;

            // Saved before OngoingCraftingActionData is replaced below, because the replacement
            // drops the action type.
            _instance._interruptedCraftingOperation = _instance._craftingData.RuntimeData.OngoingCraftingActionData.PlannedCraftingAction;
            // The item is set as the "CraftItem" parameter on the same InterruptCraftingEvent
            // object right after it is scheduled.
            _instance._scheduler.ScheduleEvent( item.BaseStaticData.InterruptCraftingEvent, -1, -1 );
            item.BaseStaticData.InterruptCraftingEvent.SetItemParameterByName( "CraftItem", item );
            // Clears the flag and both day counters the same way FinishCrafting does on
            // completion, but it produces no completion event and no stats entry.
            _instance._craftingData.RuntimeData.IsOngoing = false;
            _instance._craftingData.RuntimeData.CraftingCurrentTime = 0;
            _instance._craftingData.RuntimeData.CraftingTotalTime = 0;

            if ( _instance._craftingData.RuntimeData.OngoingCraftingActionData.Item != null )
            {
                _instance._craftingData.RuntimeData.OngoingCraftingActionData.Item.Unlock();
            }
            
            // A new OngoingCraftingActionData takes the place of the cancelled action in the
            // ongoing slot.
            _instance._craftingData.RuntimeData.OngoingCraftingActionData = new OngoingCraftingActionData();

            return true;
        }

        // Crafting Logic
        public void SetCraftingActionEvent()
        {
            // End-of-day start step; it does nothing when no plan exists.
            if ( !_craftingData.RuntimeData.IsPlanned )
            {
                return;
            }

            // Must run before the planned data is moved and reset below, because the lookup reads
            // PlannedCraftingActionData. A plan whose action is NONE reaches the default branch
            // and throws.
            var craftingOperation = GetCraftingOperationForPlannedCraftingAction();
            // Random duration in days between the operation's bounds; FinishCrafting later counts
            // CraftingCurrentTime toward it.
            _craftingData.RuntimeData.CraftingTotalTime = UnityEngine.Random.Range( craftingOperation.MinDays, craftingOperation.MaxDays );

            // Recycling doesn't require resources to be locked in advance
            if ( _craftingData.RuntimeData.PlannedCraftingActionData.PlannedCraftingAction != EPlannedCraftingAction.RECYCLE )
            {
                // For each pair of a player runtime resource and a cost entry, the cost entry is
                // passed to Unlock. When the resource types match, the cost amount is subtracted
                // from that stock.
                for ( var i = 0; i < _availableResources.RuntimeResources.Count; i++ )
                {
                    for ( var j = 0; j < craftingOperation.Resources.Count; j++ )
                    {
                        _availableResources.Unlock( craftingOperation.Resources[j] );
                        if ( _availableResources.RuntimeResources[i].Resource.Equals( craftingOperation.Resources[j].Resource ) )
                        {
                            _availableResources.RuntimeResources[i] -= craftingOperation.Resources[j];
                        }
                    }
                }
            }

            // The plan moves to the ongoing slot and the planned slot is reset, so this step
            // leaves IsOngoing set and IsPlanned cleared.
            _craftingData.RuntimeData.OngoingCraftingActionData = _craftingData.RuntimeData.PlannedCraftingActionData.Clone();
            _craftingData.RuntimeData.PlannedCraftingActionData = new OngoingCraftingActionData();
            _craftingData.RuntimeData.IsOngoing = true;
            _craftingData.RuntimeData.IsPlanned = false;
        }

        /// <summary>
        /// Each call either adds one day to the ongoing action or completes it.
        /// </summary>
        public void FinishCrafting()
        {
            if ( !_craftingData.RuntimeData.IsOngoing )
            {
                return;
            }

            // Example: with CraftingTotalTime 3, the first two calls raise CraftingCurrentTime
            // from 0 to 1 and then to 2. The third call sees 2 >= 2 and completes. A total of 0 or
            // 1 completes on the first call.
            if ( _craftingData.RuntimeData.CraftingCurrentTime >= _craftingData.RuntimeData.CraftingTotalTime - 1 )
            {
                // Resolved from OngoingCraftingActionData, which is why every read of it in this
                // block comes before the slot is reset near its end.
                var craftingActionEvent = GetCraftingActionEventForPlannedCraftingAction();
                if ( _craftingData.RuntimeData.OngoingCraftingActionData.Item != null )
                {
                    craftingActionEvent.SetItemParameterByName( "CraftItem", _craftingData.RuntimeData.OngoingCraftingActionData.Item );
                }
                // Scheduled with 0, 0 after its "CraftItem" parameter has been filled.
                _scheduler.ScheduleEvent( craftingActionEvent, 0, 0 );

                _craftingData.RuntimeData.IsOngoing = false;
                _craftingData.RuntimeData.CraftingCurrentTime = 0;
                _craftingData.RuntimeData.CraftingTotalTime = 0;

                if ( _craftingData.RuntimeData.OngoingCraftingActionData.Item != null )
                {
                    // A ConsumableRemedium stays locked after a craft, repair or upgrade, and is
                    // unlocked only when the finished action was a recycle. Every other item is
                    // unlocked.
                    if ( !( _craftingData.RuntimeData.OngoingCraftingActionData.Item is ConsumableRemedium ) ||
                        _craftingData.RuntimeData.OngoingCraftingActionData.PlannedCraftingAction == EPlannedCraftingAction.RECYCLE )
                    {
                        _craftingData.RuntimeData.OngoingCraftingActionData.Item.Unlock();
                    }
                }

                // Register the stats entry
                if ( _craftingData.RuntimeData.OngoingCraftingActionData.Item != null )
                {
                    // An action on an Item logs a CraftingStatsEntry, one on a System only logs a
                    // ShipSystemUpgradeStatsEntry, and an action with neither logs nothing.
                    var entry = new CraftingStatsEntry();
                    entry.Day = _survivalData.CurrentDay;
                    entry.Action = _craftingData.RuntimeData.OngoingCraftingActionData.PlannedCraftingAction;
                    entry.CraftedItemId = _craftingData.RuntimeData.OngoingCraftingActionData.Item.BaseStaticData.ItemId;
                    entry.CraftedItemLevel = _craftingData.RuntimeData.OngoingCraftingActionData.Item.BaseRuntimeData.Level;

                    StatsManager.Instance.AddCraftingStatsEntry( entry );
                }
                else if ( _craftingData.RuntimeData.OngoingCraftingActionData.System != null )
                {
                    var entry = new ShipSystemUpgradeStatsEntry();
                    entry.Action = _craftingData.RuntimeData.OngoingCraftingActionData.PlannedCraftingAction;
                    entry.Day = _survivalData.CurrentDay;
                    entry.ShipSystemId = _craftingData.RuntimeData.OngoingCraftingActionData.System.Id;
                    // Logs one above the system's current SystemLevel.
                    entry.SystemLevel = _craftingData.RuntimeData.OngoingCraftingActionData.System.SystemLevel + 1;

                    StatsManager.Instance.AddSystemUpgradeStatsEntry( entry );

                }

                // clear the paper
                _craftingData.RuntimeData.OngoingCraftingActionData = new OngoingCraftingActionData();
                // The ongoing slot has just been reset, and hiding the paper removes the finished
                // action from view.
                _craftingDisplayPaper.SetActive( false );
            }
            else
            {
                _craftingData.RuntimeData.CraftingCurrentTime++;
            }
        }

        /// <summary>
        /// Looks up the cost in PlannedCraftingActionData for the given action, or for the planned
        /// action when the argument is NONE. It returns null when the needed Item or System is
        /// missing, or when a REPAIR target is not an Item; a planned action of NONE throws in the
        /// default branch.
        /// </summary>
        private CraftingOperation GetCraftingOperationForPlannedCraftingAction( EPlannedCraftingAction operationType = EPlannedCraftingAction.NONE )
        {
            var planned = operationType;
            if ( operationType == EPlannedCraftingAction.NONE )
            {
                planned = _craftingData.RuntimeData.PlannedCraftingActionData.PlannedCraftingAction;
            }

            switch ( planned )
            {
                case EPlannedCraftingAction.CRAFT:
                    if ( _craftingData.RuntimeData.PlannedCraftingActionData.Item != null )
                    {
                        return _craftingData.RuntimeData.PlannedCraftingActionData.Item.GetCreateCost();
                    }

                    break;
                case EPlannedCraftingAction.RECYCLE:
                    if ( _craftingData.RuntimeData.PlannedCraftingActionData.Item != null )
                    {
                        return _craftingData.RuntimeData.PlannedCraftingActionData.Item.GetRecyclingCostForCurrentLevel();
                    }

                    break;
                case EPlannedCraftingAction.REPAIR:
                    var item = _craftingData.RuntimeData.PlannedCraftingActionData.Item as Item;
                    if ( item != null )
                    {
                        return item.GetRepairCostsForCurrentLevel();
                    }

                    break;
                case EPlannedCraftingAction.UPGRADE:
                    if ( _craftingData.RuntimeData.PlannedCraftingActionData.Item != null )
                    {
                        return _craftingData.RuntimeData.PlannedCraftingActionData.Item.GetUpgradeCostForCurrentLevel();
                    }
                    else if ( _craftingData.RuntimeData.PlannedCraftingActionData.System != null )
                    {
                        return _craftingData.RuntimeData.PlannedCraftingActionData.System.GetUpgradeCostForCurrentLevel();
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return null;
        }

        /// <summary>
        /// Uses the same dispatch as the cost lookup, but over OngoingCraftingActionData, and
        /// returns the SystemEvent to schedule on completion. It returns null when the needed Item
        /// or System is missing.
        /// </summary>
        private SystemEvent GetCraftingActionEventForPlannedCraftingAction()
        {
            switch ( _craftingData.RuntimeData.OngoingCraftingActionData.PlannedCraftingAction )
            {
                case EPlannedCraftingAction.CRAFT:
                    if ( _craftingData.RuntimeData.OngoingCraftingActionData.Item != null )
                    {
                        return _craftingData.RuntimeData.OngoingCraftingActionData.Item.BaseStaticData.CreateEvent;
                    }
                    break;
                case EPlannedCraftingAction.RECYCLE:
                    if ( _craftingData.RuntimeData.OngoingCraftingActionData.Item != null )
                    {
                        return _craftingData.RuntimeData.OngoingCraftingActionData.Item.BaseStaticData.RecyclingEvent;
                    }
                    break;
                case EPlannedCraftingAction.REPAIR:
                    var item = _craftingData.RuntimeData.OngoingCraftingActionData.Item as Item;
                    if ( item != null )
                    {
                        return item.StaticData.RepairEvent;
                    }
                    break;
                case EPlannedCraftingAction.UPGRADE:
                    if ( _craftingData.RuntimeData.OngoingCraftingActionData.Item != null )
                    {
                        return _craftingData.RuntimeData.OngoingCraftingActionData.Item.BaseStaticData.UpgradeEvent;
                    }
                    else if ( _craftingData.RuntimeData.OngoingCraftingActionData.System != null )
                    {
                        return _craftingData.RuntimeData.OngoingCraftingActionData.System.UpgradeEvent;
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return null;
        }
    }
}
