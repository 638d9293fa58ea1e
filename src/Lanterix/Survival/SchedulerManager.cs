using System.Collections;
using System.Collections.Generic;
using RG.Lanterix.EventEditor;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    /// <summary>
    /// Scene singleton that runs the Scheduler's day: it starts the first day (a new game, or the
    /// saved day when continuing), registers the scheduler's end-of-day steps and takes the event
    /// nodes' scheduling calls.
    /// </summary>
    public class SchedulerManager : MonoBehaviour
    {
        #region CONSTANTS

        private const int END_DAY_LISTENER_LIST_PRIORITY = 10;
        private const int REPORT_EVENTS_LISTENER_LIST_PRIORITY = 10;
        private const int SYSTEM_EVENTS_LISTENER_LIST_PRIORITY = 20;
        private const int ACTION_EVENTS_LISTENER_LIST_PRIORITY = 10;

        #endregion

        #region SERIALIZED_FIELDS

        [SerializeField]
        [Tooltip("Scheduler scriptable object holding the mission's start and the scheduled days.")]
        private Scheduler _scheduler;

        [SerializeField]
        [Tooltip("End of day listener list scriptable object reference.")]
        private EndOfDayListenerList _endOfDayListenerList;

        #endregion

        #region PROPERTIES

        public static SchedulerManager Instance { get; private set; }

        /// <summary>
        /// Set by the loading manager when the scene is loaded to continue a saved game.
        /// </summary>
        public bool FromSave { get; set; }

        #endregion

        #region UNITY_FUNCTIONS

        /// <summary>
        /// The save is read before the scene loads, so the skipped days are back before any view
        /// shows the day.
        /// </summary>
        private void Awake()
        {
            // Only the first instance runs the day; a second one would run every step twice.
            if (Instance != null && Instance != this)
            {
                Debug.LogWarning("There was a second try to initiate SchedulerManager");
                return;
            }

            Instance = this;
            _scheduler.RestoreSkippedDays();

            _endOfDayListenerList.RegisterOnEndOfDay(_scheduler.EndDay, EndOfDayListenerList.END_GAME_LAYER, END_DAY_LISTENER_LIST_PRIORITY, this);
            _endOfDayListenerList.RegisterOnEndOfDay(_scheduler.RunReportEvents, EndOfDayListenerList.REPORT_EVENTS_LAYER, REPORT_EVENTS_LISTENER_LIST_PRIORITY, this);
            _endOfDayListenerList.RegisterOnEndOfDay(_scheduler.RunSystemEvents, EndOfDayListenerList.SYSTEM_EVENTS_LAYER, SYSTEM_EVENTS_LISTENER_LIST_PRIORITY, this);
            _endOfDayListenerList.RegisterOnEndOfDay(_scheduler.StartNewDay, EndOfDayListenerList.ACTION_EVENTS_LAYER, ACTION_EVENTS_LISTENER_LIST_PRIORITY, this);
        }

        private void Start()
        {
            if (Instance != this)
            {
                return;
            }

            StartCoroutine(StartFirstDay());
        }

        private void OnDestroy()
        {
            if (Instance != this)
            {
                return;
            }

            _endOfDayListenerList.UnregisterOnEndOfDay(_scheduler.EndDay, EndOfDayListenerList.END_GAME_LAYER);
            _endOfDayListenerList.UnregisterOnEndOfDay(_scheduler.RunReportEvents, EndOfDayListenerList.REPORT_EVENTS_LAYER);
            _endOfDayListenerList.UnregisterOnEndOfDay(_scheduler.RunSystemEvents, EndOfDayListenerList.SYSTEM_EVENTS_LAYER);
            _endOfDayListenerList.UnregisterOnEndOfDay(_scheduler.StartNewDay, EndOfDayListenerList.ACTION_EVENTS_LAYER);

            Instance = null;
            _scheduler.EndSurvival();
        }

        #endregion

        #region PRIVATE_METHODS

        /// <summary>
        /// Waits one frame, so every manager has started (the captain is chosen, the decks can
        /// register) and the loading manager has set FromSave, then starts the day and updates the
        /// Visuals layer.
        /// </summary>
        private IEnumerator StartFirstDay()
        {
            yield return null;

            if (FromSave || _scheduler.IsLoadedFromSave)
            {
                FromSave = true;
                _scheduler.ResumeSurvival();
            }
            else
            {
                _scheduler.BeginSurvival();
            }

            // The first day's visuals (lamps, rations, the day's first recorded frame) show as after an end of day.
            _endOfDayListenerList.UpdateVisualLayer();
        }

        #endregion

        #region PUBLIC_METHODS

        /// <summary>
        /// Schedules for today's end of day, or as soon as possible after it.
        /// </summary>
        public void Schedule(LanterixEvent lanterixEvent)
        {
            _scheduler.ScheduleEvent(lanterixEvent, 0, 0);
        }

        public void Schedule(LanterixEvent lanterixEvent, int delay, bool forceSchedule)
        {
            _scheduler.ScheduleEvent(lanterixEvent, delay, delay, null, null, forceSchedule);
        }

        /// <summary>
        /// The event runs min to max days from today with the given parameters bound by name.
        /// </summary>
        public void Schedule(LanterixEvent lanterixEvent, int min, int max, List<ItemParameter> items,
            List<CharacterParameter> characters, bool forceSchedule = false, bool ignoreCondition = false)
        {
            _scheduler.ScheduleEvent(lanterixEvent, min, max, items, characters, forceSchedule, ignoreCondition);
        }

        public bool IsEventScheduled(SurvivalEvent survivalEvent, bool includeActualDay)
        {
            return _scheduler.IsEventScheduled(survivalEvent, includeActualDay);
        }

        public void Dechsedule(SurvivalEvent survivalEvent)
        {
            _scheduler.DescheduleEvent(survivalEvent);
        }

        public void SkipDays(int days)
        {
            _scheduler.SkipDays(days);
        }

        /// <summary>
        /// Moves the scheduled event whose conditions are being checked.
        /// </summary>
        public void RescheduleEvent(int min, int max, bool forceSchedule)
        {
            _scheduler.RescheduleEvent(min, max, forceSchedule);
        }

        #endregion
    }
}
