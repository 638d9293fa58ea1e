/*
 * Runs the expedition lifecycle from day-end callbacks, using state kept on the shared
 * ExpeditionData asset rather than on this component. Awake registers three callbacks on the
 * end-of-day listener list in the "PreEventSystems", "Update" and "SystemEvents" groups, and
 * OnDestroy removes them. A planned expedition is sent by marking its items and character as away
 * and scheduling the destination event. Each later day end advances the elapsed time until it
 * reaches the randomly drawn length. The expedition is then revoked: items come back or are lost,
 * and stats are recorded. The public helpers read or toggle the same runtime data, destinations
 * and threats.
 */
using System.Collections.Generic;

namespace RG.Lanterix.Survival
{
    using RG.Lanterix.Common;
    using RG.Lanterix.EventEditor;
    using UnityEngine;

    public class ExpeditionManager : MonoBehaviour
    {
        /// <summary>
        /// Set only by the first instance to run Awake; later instances leave it unchanged but
        /// still register their own day-end callbacks.
        /// </summary>
        public static ExpeditionManager Instance { get; protected set; }


        /// <summary>
        /// Priority used when registering RevokeExpeditionAndUpdateExpeditionTime in the "Update"
        /// group.
        /// </summary>
        protected const int REVOKE_EXPEDITION_LISTENER_LIST_PRIORITY = 10;
        /// <summary>
        /// Priority used when registering LandOnPlanet in the "SystemEvents" group.
        /// </summary>
        protected const int LAND_ON_PLANET_LISTENER_LIST_PRIORITY = 25;

        /// <summary>
        /// Holds the planned and ongoing expedition data, the elapsed time, the current planet deck
        /// and the system level that every method here reads or writes.
        /// </summary>
        [SerializeField]
        [Header("Data")]
        [Tooltip("Expedition Data scriptable object holding informations about expedition system.")]
        protected ExpeditionData _expeditionData;

        [SerializeField]
        [Tooltip("Character List scriptable object holding informations about all available characters.")]
        CharacterList _characterList;

        [SerializeField]
        [Tooltip("Item List scriptable object holding informations about all available items.")]
        ItemList _itemList;

        [SerializeField]
        [Tooltip("Threats List scriptable object holding informations about all available items.")]
        ThreatsList _threatList;

        [SerializeField]
        [Tooltip("Destinations List scriptable object holding informations about all available destinations.")]
        DestinationsList _destinationsList;

        /// <summary>
        /// LandOnPlanet sets its ShouldLandOnPlanet and LandedOnPlanet flags.
        /// </summary>
        [SerializeField]
        [Tooltip("Reference to Survival Data.")]
        SurvivalData _survivalData;

        /// <summary>
        /// Its runtime IsActive flag is turned off while an expedition is ongoing and back on when
        /// it is revoked.
        /// </summary>
        [SerializeField]
        [Tooltip("Reference to Suit System Data")]
        SuitData _suitData;

        [SerializeField]
        [Tooltip("End of day listener list scriptable object reference.")]
        protected EndOfDayListenerList _endOfDayListenerList;

        /// <summary>
        /// May be unassigned; every use is null-checked.
        /// </summary>
        [SerializeField]
        [Header("References")]
        [Tooltip("Reference to Expedition View on scene.")]
        ExpeditionView _expeditionView;

        /// <summary>
        /// Cached from StatsManager.Instance in Awake and used for the per-planet destination list
        /// in RevokeExpedition.
        /// </summary>
        protected StatsManager _statsManager;

        protected virtual void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }

            // The group names passed here must match the ones in OnDestroy, because unregistering
            // looks callbacks up by group.
            _endOfDayListenerList.RegisterOnEndOfDay(SendExpeditionIfPlannedAndResetView, "PreEventSystems", 4, this, false);
            _endOfDayListenerList.RegisterOnEndOfDay(RevokeExpeditionAndUpdateExpeditionTime, "Update", REVOKE_EXPEDITION_LISTENER_LIST_PRIORITY, this, false);
            _endOfDayListenerList.RegisterOnEndOfDay(LandOnPlanet, "SystemEvents", LAND_ON_PLANET_LISTENER_LIST_PRIORITY, this, false);

            _statsManager = StatsManager.Instance;
        }

        protected virtual void OnDestroy()
        {
            _endOfDayListenerList.UnregisterOnEndOfDay(SendExpeditionIfPlannedAndResetView, "PreEventSystems");
            _endOfDayListenerList.UnregisterOnEndOfDay(RevokeExpeditionAndUpdateExpeditionTime, "Update");
            _endOfDayListenerList.UnregisterOnEndOfDay(LandOnPlanet, "SystemEvents");
        }

        /// <summary>
        /// True only when the runtime data holds a planet deck.
        /// </summary>
        public bool IsOnPlanet { get => _expeditionData.RuntimeData.CurrentPlanetDeck != null; }


        /// <summary>
        /// When no plan is set, the planned character, destination and items are cleared so
        /// leftover selections do not carry into the next day.
        /// </summary>
        public void SendExpeditionIfPlannedAndResetView()
        {
            if (_expeditionData.RuntimeData.IsPlanned)
            {
                SendExpedition();
            }
            else
            {
                _expeditionData.RuntimeData.PlannedExpeditionData.ExpeditionCharacter = null;
                _expeditionData.RuntimeData.PlannedExpeditionData.ChosenDestination = null;
                _expeditionData.RuntimeData.PlannedExpeditionData.ExpeditionItems.Clear();
            }

            if (_expeditionView != null)
            {
                _expeditionView.ResetView();
            }
        }

        /// <summary>
        /// The length check runs before the increment. For a length of 2, day ends move the elapsed
        /// time from 0 to 1 and from 1 to 2, and the next day end revokes without incrementing. A
        /// length of 0 is revoked on the first call.
        /// </summary>
        public void RevokeExpeditionAndUpdateExpeditionTime()
        {
            if(_expeditionData.RuntimeData.IsOngoing)
            {
                // ExpeditionLength is the value SendExpedition drew and stored on the
                // destination's event.
                if (_expeditionData.RuntimeData.ElapsedExpeditionTime >= _expeditionData.RuntimeData.OngoingExpeditionData.ChosenDestination.Event.ExpeditionLength)
                {
                    RevokeExpedition();
                }

                // Cant be else, to make sure expedition happens in 1 full day phases without partial days (at day end revoke)
                if (_expeditionData.RuntimeData.IsOngoing)
                {
                    IncrementeExpeditionTime();
                }
            }
        }

        /// <summary>
        /// LandedOnPlanet stops this from running again while the flag stays true. Each landing
        /// records the planet and its available-destination count as a stats entry.
        /// </summary>
        public void LandOnPlanet()
        {
            if (_expeditionData.RuntimeData.CurrentPlanetDeck != null && !_survivalData.LandedOnPlanet)
            {
                _survivalData.ShouldLandOnPlanet = true;
                _survivalData.LandedOnPlanet = true;

                // Stats
                AvailableDestinationsChangeStatsEntry statsEntry = new AvailableDestinationsChangeStatsEntry();
                statsEntry.Planet = Instance.GetPlanet();
                statsEntry.AvailableDestinations = Instance.AvailableDestinationsCount();
                StatsManager.Instance.AddAvailableDestinationsChangeStatsEntry(statsEntry);
            }
        }




        /// <summary>
        /// Requires a planned destination with an event, and a planned character, since both are
        /// dereferenced without checks.
        /// </summary>
        private void SendExpedition()
        {
            _expeditionData.RuntimeData.IsOngoing = true;
            // Restarting at 0 lets RevokeExpeditionAndUpdateExpeditionTime count whole days from
            // this point.
            _expeditionData.RuntimeData.ElapsedExpeditionTime = 0;
            _suitData.RuntimeData.IsActive = false;

            int minTravelTime = _expeditionData.RuntimeData.PlannedExpeditionData.ChosenDestination.Event.MinimumDaysAway;
            int maxTraveltime = _expeditionData.RuntimeData.PlannedExpeditionData.ChosenDestination.Event.MaximumDaysAway;

            // Random.Range with ints excludes the upper bound, hence the +1. With a minimum of 2
            // and a maximum of 4 the result is 2, 3 or 4.
            int travelTime = UnityEngine.Random.Range(minTravelTime, maxTraveltime + 1);
            // The drawn length is written onto the destination's event, where the revoke check
            // reads it.
            _expeditionData.RuntimeData.PlannedExpeditionData.ChosenDestination.Event.ExpeditionLength = travelTime;

            // Must run before the loop, which works on OngoingExpeditionData rather than the
            // planned data.
            _expeditionData.SetOngoingExpeditionRuntimeData();

            // A consumable remedy loses one unit while it is away. Any other item is flagged
            // unavailable, and RevokeExpedition reverses this on a successful return.
            for (int i = 0; i < _expeditionData.RuntimeData.OngoingExpeditionData.ExpeditionItems.Count; i++)
            {
                _expeditionData.RuntimeData.OngoingExpeditionData.ExpeditionItems[i].BaseRuntimeData.IsOnExpedition = true;
                _expeditionData.RuntimeData.OngoingExpeditionData.ExpeditionItems[i].Unlock();
                ConsumableRemedium remedium = _expeditionData.RuntimeData.OngoingExpeditionData.ExpeditionItems[i] as ConsumableRemedium;

                if (remedium != null)
                {
                    remedium.Remove(1.0f);
                }
                else
                {
                    _expeditionData.RuntimeData.OngoingExpeditionData.ExpeditionItems[i].BaseRuntimeData.IsAvailable = false;
                }
            }

            _expeditionData.RuntimeData.OngoingExpeditionData.ExpeditionCharacter.RuntimeData.AddStatus(_expeditionData.StaticData.AwayOnExpeditionStatus);

            /* Schedule events */

            // Workaround : Scheduler events are getting unregister each day.
            // To try making events occure the day when expedition ends, but also every day after, we schedule it twice.

            // Zero days - itembarter & travel
            if (travelTime == 0)
            {
                SchedulerManager.Instance.Schedule(_expeditionData.RuntimeData.OngoingExpeditionData.ChosenDestination.Event, 0, false);
            }
            else
            {
                // First time, only to know that it was scheduled and on last day of expedition to call itembarter event
                SchedulerManager.Instance.Schedule(_expeditionData.RuntimeData.PlannedExpeditionData.ChosenDestination.Event, 0, false);

                // Schedule the event for every day after the expedition
                SchedulerManager.Instance.Schedule(_expeditionData.RuntimeData.PlannedExpeditionData.ChosenDestination.Event, travelTime, false);
            }

            // Cleared so the next day end does not send the same expedition again.
            _expeditionData.RuntimeData.IsPlanned = false;
        }

        /// <summary>
        /// Ends the ongoing expedition, either with a successful return or with the character going
        /// missing. Both paths record stats, remove the away status and clear the planned items.
        /// </summary>
        private void RevokeExpedition()
        {
            _expeditionData.RuntimeData.IsOngoing = false;
            _suitData.RuntimeData.IsActive = true;
            _expeditionData.RuntimeData.ElapsedExpeditionTime = 0;
            // Marks the destination visited whatever the outcome.
            _expeditionData.RuntimeData.OngoingExpeditionData.ChosenDestination.DynamicData.Visited = true;


            // Stats
            ExpeditionStatsEntry stats = new ExpeditionStatsEntry();
            stats.DestinationId = _expeditionData.RuntimeData.OngoingExpeditionData.ChosenDestination.StaticData.Id;
            stats.CharacterId = _expeditionData.RuntimeData.OngoingExpeditionData.ExpeditionCharacter.ID;
            // Lists every item taken, including items later dropped with RemoveExpeditionItem.
            stats.IdsOfItemsTaken = new List<string>();
            for (int i = 0; i < _expeditionData.RuntimeData.OngoingExpeditionData.ExpeditionItems.Count; i++)
            {
                stats.IdsOfItemsTaken.Add(_expeditionData.RuntimeData.OngoingExpeditionData.ExpeditionItems[i].BaseStaticData.ItemId);
            }

            // A character with a status preventing return is marked missing. Its items leave the
            // expedition without coming back: remedy units taken at send are not restored, and
            // other items stay unavailable.
            if (_expeditionData.RuntimeData.OngoingExpeditionData.ExpeditionCharacter.RuntimeData.HasStatusPreventingReturnFromExpedition())
            {
                _expeditionData.RuntimeData.OngoingExpeditionData.ExpeditionCharacter.RuntimeData.AddStatus(_expeditionData.StaticData.MissingOnExpeditionStatus);

                for (int i = 0; i < _expeditionData.RuntimeData.OngoingExpeditionData.ExpeditionItems.Count; i++)
                {
                    IItem tmpItem = _expeditionData.RuntimeData.OngoingExpeditionData.ExpeditionItems[i];
                    _expeditionData.RuntimeData.OngoingExpeditionData.ExpeditionItems[i].BaseRuntimeData.IsOnExpedition = false;

                    if (!(tmpItem is ConsumableRemedium))
                    {
                        _expeditionData.RuntimeData.OngoingExpeditionData.ExpeditionItems[i].BaseRuntimeData.IsAvailable = false;
                    }
                }

                
                stats.IsSuccessful = false;
            }
            else
            {
                // Only items still flagged on the expedition come back, so an item dropped with
                // RemoveExpeditionItem is neither restored nor made available.
                for (int i = 0; i < _expeditionData.RuntimeData.OngoingExpeditionData.ExpeditionItems.Count; i++)
                {
                    if (_expeditionData.RuntimeData.OngoingExpeditionData.ExpeditionItems[i].BaseRuntimeData.IsOnExpedition)
                    {
                        _expeditionData.RuntimeData.OngoingExpeditionData.ExpeditionItems[i].BaseRuntimeData.IsOnExpedition = false;
                        ConsumableRemedium remedium = _expeditionData.RuntimeData.OngoingExpeditionData.ExpeditionItems[i] as ConsumableRemedium;

                        if (remedium != null)
                        {
                            // Gives back the one unit removed in SendExpedition.
                            remedium.Add(1.0f);
                        }
                        else
                        {
                            _expeditionData.RuntimeData.OngoingExpeditionData.ExpeditionItems[i].BaseRuntimeData.IsAvailable = true;
                        }
                    }
                }
                
                stats.IsSuccessful = true;

                // Planet counters
                // Such planet has been travelled to
                if (_expeditionData.RuntimeData.CurrentPlanetDeck != null)
                {
                    // Key: dst
                    // Value: destination name
                    string dstKey = _expeditionData.RuntimeData.CurrentPlanetDeck.name + "_dst";
                    // Appends the destination's name to a global list keyed by the planet deck
                    // name plus "_dst". For a deck named "Ice", the key is "Ice_dst".
                    _statsManager.AddGlobalDataToList(dstKey, _expeditionData.RuntimeData.OngoingExpeditionData.ChosenDestination.name);
                }
            }

            RG.Lanterix.Common.StatsManager.Instance.AddExpeditionStatsEntry(stats);
            // Removed on both paths, so a missing character keeps only the missing status added
            // above.
            _expeditionData.RuntimeData.OngoingExpeditionData.ExpeditionCharacter.RuntimeData.RemoveStatus(_expeditionData.StaticData.AwayOnExpeditionStatus);

            if (_expeditionView != null)
            {
                _expeditionView.HideExpeditionPaper();
            }
            // Clears the planned item list, not the ongoing one; the ongoing data still holds this
            // expedition's items.
            _expeditionData.RuntimeData.PlannedExpeditionData.ExpeditionItems.Clear();
        }




        private void IncrementeExpeditionTime()
        {
            _expeditionData.RuntimeData.ElapsedExpeditionTime++;
        }


        public int GetElapsedExpeditionTime()
        {
            return _expeditionData.RuntimeData.ElapsedExpeditionTime;
        }

        /// <summary>
        /// Moves the elapsed time forward. If it reaches the expedition length, the next day-end
        /// check revokes the expedition.
        /// </summary>
        public void SkipExpeditionDays(int days)
        {
            _expeditionData.RuntimeData.ElapsedExpeditionTime += days;
        }

        public Character GetExpeditionCharacter()
        {
            return _expeditionData.RuntimeData.OngoingExpeditionData.ExpeditionCharacter;
        }

        public bool IsExpeditionOngoing()
        {
            return _expeditionData.RuntimeData.IsOngoing;
        }

        public bool IsExpeditionPlanned()
        {
            return _expeditionData.RuntimeData.IsPlanned;
        }

        /// <summary>
        /// Builds a new list on each call, holding only the ongoing items still flagged as on the
        /// expedition.
        /// </summary>
        public List<IItem> GetExpeditionItems()
        {
            List<IItem> ret = new List<IItem>();

            for (int i = 0; i < _expeditionData.RuntimeData.OngoingExpeditionData.ExpeditionItems.Count; i++)
            {
                if (_expeditionData.RuntimeData.OngoingExpeditionData.ExpeditionItems[i].BaseRuntimeData.IsOnExpedition)
                {
                    ret.Add(_expeditionData.RuntimeData.OngoingExpeditionData.ExpeditionItems[i]);
                }
            }

            return ret;
        }

        /// <summary>
        /// Only clears the flag; the item stays in the ongoing list and is still listed in the
        /// stats as taken.
        /// </summary>
        public void RemoveExpeditionItem(IItem item)
        {
            item.BaseRuntimeData.IsOnExpedition = false;
        }

        /// <summary>
        /// A disabled destination is left out of AvailableDestinationsCount.
        /// </summary>
        public void LockExpeditionDestination(ExpeditionDestination destination)
        {
            destination.SetEnabled(false);
        }

        public void UnlockExpeditionDestination(ExpeditionDestination destination)
        {
            destination.SetEnabled(true);
        }

        public bool IsExpeditionDestinationLocked(ExpeditionDestination destination)
        {
            return !destination.Enabled;
        }

        /// <summary>
        /// Adds the threat only if it is not already present, so repeated calls add it once.
        /// </summary>
        public void AddExpeditionThreat(ExpeditionDestination destination, ExpeditionThreat threat)
        {
            if (!destination.Threats.Contains(threat))
            {
                destination.Threats.Add(threat);
            }
        }

        /// <summary>
        /// Adds the item only if it is not already present.
        /// </summary>
        public void AddExpeditionItemToFind(ExpeditionDestination destination, IItem item)
        {
            if (!destination.DynamicData.Items.Contains(item))
            {
                destination.DynamicData.Items.Add(item);
            }
        }

        public void RemoveExpeditionThreat(ExpeditionDestination destination, ExpeditionThreat threat)
        {
            destination.Threats.Remove(threat);
        }

        public void RemoveExpeditionItemToFind(ExpeditionDestination destination, IItem item)
        {
            destination.DynamicData.Items.Remove(item);
        }

        public bool HasExpeditionThreat(ExpeditionDestination destination, ExpeditionThreat threat)
        {
            return destination.Threats.Contains(threat);
        }

        public ExpeditionDestination GetCurrentDestination()
        {
            return _expeditionData.RuntimeData.OngoingExpeditionData.ChosenDestination;
        }

        /// <summary>
        /// Toggles the threat's runtime Enabled flag, which is the value ExpeditionThreat saves and
        /// loads.
        /// </summary>
        public void BlockThreat(ExpeditionThreat threat)
        {
            threat.RuntimeData.Enabled = false;
        }

        public void UnblockThreat(ExpeditionThreat threat)
        {
            threat.RuntimeData.Enabled = true;
        }

        public bool IsThreatBlocked(ExpeditionThreat threat)
        {
            return !threat.RuntimeData.Enabled;
        }

        public PlanetDeck GetPlanet()
        {
            return _expeditionData.RuntimeData.CurrentPlanetDeck;
        }

        /// <summary>
        /// Counts destinations that are enabled and whose required level does not exceed the system
        /// level. At level 1, enabled destinations needing levels 1, 1 and 2 give 2. The result is
        /// 0 off a planet or when the list is null.
        /// </summary>
        public int AvailableDestinationsCount()
        {
            if(_expeditionData.RuntimeData.CurrentPlanetDeck != null && _expeditionData.RuntimeData.ExpeditionDestinations != null)
            {
                int count = 0;
                for (int i = 0; i < _expeditionData.RuntimeData.ExpeditionDestinations.Count; i++)
                {
                    if(_expeditionData.RuntimeData.ExpeditionDestinations[i].Enabled && 
                        _expeditionData.RuntimeData.ExpeditionDestinations[i].RequiredSystemLevel <= _expeditionData.RuntimeData.ExpeditionSystemLevel)
                    {
                        count++;
                    }
                }

                return count;
            }

            return 0;
        }

        /// <summary>
        /// Counts every destination of the current planet, ignoring the enabled flag and the
        /// required level.
        /// </summary>
        public int DestinationsCount()
        {
            if (_expeditionData.RuntimeData.CurrentPlanetDeck != null)
            {
                return _expeditionData.RuntimeData.ExpeditionDestinations.Count;
            }

            return 0;
        }
    }
}
