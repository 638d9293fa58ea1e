using System.Collections.Generic;
using RG.Core.Base;
using RG.Core.SaveSystem;
using RG.Lanterix.EventEditor;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    /// <summary>
    /// The day engine's data: the mission's configure and initial events and starting decks, and the
    /// scheduled days, saved through the save event. Days are numbered as the player sees them
    /// (SurvivalData.DisplayDay). The day in play keeps its number until the new day starts, so
    /// during the end of day "today" is still the day that ends. SchedulerManager drives the steps.
    /// </summary>
    [CreateAssetMenu(menuName = "60 Lanterix!/Survival/Scheduler")]
    public class Scheduler : RGScriptableObject, ISaveable
    {
        #region CONSTANTS

        private const string SCHEDULER_PREFIX = "scheduler";

        /// <summary>
        /// How many times a day's event is drawn from the decks before the day goes without one.
        /// </summary>
        private const int MAX_DRAW_ATTEMPTS = 10;

        #endregion

        #region SERIALIZED_FIELDS

        [SerializeField]
        private SaveEvent _saveEvent;

        [SerializeField]
        private SurvivalData _survivalData;

        [SerializeField]
        private ReportEvent _survivalConfigureEvent;

        [SerializeField]
        private ReportEvent _initialEvent;

        [SerializeField]
        private DeckList _startDecks;

        /// <summary>
        /// Sorted by Day, one entry a day.
        /// </summary>
        [SerializeField]
        private List<ScheduledDay> _scheduledDays = new List<ScheduledDay>();

        #endregion

        #region PRIVATE_FIELDS

        private int _currentDayNumber;

        /// <summary>
        /// Once a step has run for the day in play, events of its kind go to the next day.
        /// </summary>
        private bool _dayStarted;
        private bool _reportEventsRun;
        private bool _systemEventsRun;

        private bool _loadedFromSave;

        /// <summary>
        /// The scheduled survival event whose conditions are being checked, which RescheduleEvent
        /// moves.
        /// </summary>
        private ScheduleEvent _checkedEvent;
        private bool _rescheduleRequested;
        private int _rescheduleDelay;
        private bool _rescheduleForced;

        #endregion

        #region PROPERTIES

        public ReportEvent SurvivalConfigureEvent
        {
            get { return _survivalConfigureEvent; }
            set { _survivalConfigureEvent = value; }
        }

        public ReportEvent InitialEvent
        {
            get { return _initialEvent; }
            set { _initialEvent = value; }
        }

        public DeckList StartDecks
        {
            get { return _startDecks; }
            set { _startDecks = value; }
        }

        /// <summary>
        /// True from loading a save until the saved day is started again.
        /// </summary>
        public bool IsLoadedFromSave => _loadedFromSave;

        #endregion

        #region UNITY_FUNCTIONS

        private void OnEnable()
        {
            Register();
        }

        private void OnDestroy()
        {
            Unregister();
        }

        #endregion

        #region SCHEDULING

        /// <summary>
        /// Schedules the event a random number of days from today, min to max both included. A
        /// survival event keeps one day for itself: it goes to the first later day without one,
        /// unless forced, when it takes its day and the one it displaces moves a day on. Days that
        /// have already run their step for this kind of event are skipped, so a delay of 0 or less
        /// means "as soon as possible".
        /// </summary>
        public void ScheduleEvent(LanterixEvent lanterixEvent, int min, int max, List<ItemParameter> items = null,
            List<CharacterParameter> characters = null, bool forceSchedule = false, bool ignoreCondition = false)
        {
            if (lanterixEvent == null)
            {
                Debug.LogWarning("Scheduler: tried to schedule no event.");
                return;
            }

            ScheduleEvent scheduleEvent = new ScheduleEvent(lanterixEvent);

            // The nodes pass their own parameter objects, so the values are copied as they are now.
            if (characters != null)
            {
                for (int i = 0; i < characters.Count; i++)
                {
                    scheduleEvent.AddCharacterParameter(new CharacterParameter { Name = characters[i].Name, Character = characters[i].Character });
                }
            }

            if (items != null)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    scheduleEvent.AddItemParameter(new ItemParameter { Name = items[i].Name, Item = items[i].Item });
                }
            }

            int delay = max > min ? Random.Range(min, max + 1) : min;
            int day = Mathf.Max(_currentDayNumber + delay, GetEarliestDay(lanterixEvent));

            if (lanterixEvent is SurvivalEvent)
            {
                PlaceSurvivalEvent(scheduleEvent, day, forceSchedule, ignoreCondition);
            }
            else
            {
                GetOrCreateDay(day).AddEvent(scheduleEvent);
            }
        }

        /// <summary>
        /// With includeActualDay, today's event counts too.
        /// </summary>
        public bool IsEventScheduled(SurvivalEvent survivalEvent, bool includeActualDay)
        {
            if (survivalEvent == null)
            {
                return false;
            }

            int firstDay = includeActualDay ? _currentDayNumber : _currentDayNumber + 1;
            for (int i = 0; i < _scheduledDays.Count; i++)
            {
                if (_scheduledDays[i].Day >= firstDay && _scheduledDays[i].SurvivalEvent == survivalEvent)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Removes the event from every day that has not started; today's started event is left to
        /// finish.
        /// </summary>
        public void DescheduleEvent(SurvivalEvent survivalEvent)
        {
            if (survivalEvent == null)
            {
                return;
            }

            int firstDay = GetEarliestDay(survivalEvent);
            for (int i = 0; i < _scheduledDays.Count; i++)
            {
                ScheduledDay day = _scheduledDays[i];
                if (day.Day >= firstDay && day.SurvivalEvent == survivalEvent)
                {
                    RemoveSurvivalEvent(day, day.GetMainEvent());
                }
            }
        }

        /// <summary>
        /// Called from the conditions of a scheduled survival event that cannot run today: it is
        /// moved min to max days on, to tomorrow at the earliest.
        /// </summary>
        public void RescheduleEvent(int min, int max, bool forceSchedule)
        {
            if (_checkedEvent == null)
            {
                Debug.LogWarning("Scheduler: RescheduleEvent is only used while a scheduled event's conditions are checked.");
                return;
            }

            _rescheduleRequested = true;
            _rescheduleDelay = max > min ? Random.Range(min, max + 1) : min;
            _rescheduleForced = forceSchedule;
        }

        /// <summary>
        /// Moves the calendar on: the player sees the days added, and every day scheduled after
        /// today moves with it, so scheduled events keep their distance in played days. Before a
        /// survival starts (a mission's initial day) there is nothing scheduled yet.
        /// </summary>
        public void SkipDays(int days)
        {
            if (days <= 0)
            {
                return;
            }

            _survivalData.DaysToSkip += days;
            for (int i = 0; i < _scheduledDays.Count; i++)
            {
                if (_scheduledDays[i].Day > _currentDayNumber)
                {
                    _scheduledDays[i].Day += days;
                }
            }
        }

        #endregion

        #region DAY_STEPS

        /// <summary>
        /// A new game: the configure event, the starting decks, the initial event, then the first
        /// day. Events they schedule count from the first day.
        /// </summary>
        public void BeginSurvival()
        {
            _loadedFromSave = false;
            SetCurrentDay();

            if (_survivalConfigureEvent != null)
            {
                _survivalConfigureEvent.Run();
            }

            if (_startDecks != null && _startDecks.Decks != null)
            {
                for (int i = 0; i < _startDecks.Decks.Count; i++)
                {
                    if (_startDecks.Decks[i] != null)
                    {
                        _startDecks.Decks[i].SetActive(true);
                    }
                }
            }

            if (_initialEvent != null)
            {
                _initialEvent.Run();
            }

            StartDay();
        }

        /// <summary>
        /// The save is made during the end of day, before the new day's event starts, so a
        /// continued game starts that day again.
        /// </summary>
        public void ResumeSurvival()
        {
            RestoreSkippedDays();
            _loadedFromSave = false;
            StartDay();
        }

        /// <summary>
        /// The saved day number holds the skipped days that SurvivalData does not save.
        /// </summary>
        public void RestoreSkippedDays()
        {
            if (_loadedFromSave && _currentDayNumber > 0)
            {
                _survivalData.DaysToSkip = Mathf.Max(0, _currentDayNumber - _survivalData.CurrentDay);
            }
        }

        /// <summary>
        /// The skipped days belong to the game being played; its saved day number brings them
        /// back when it is continued.
        /// </summary>
        public void EndSurvival()
        {
            _survivalData.DaysToSkip = 0;
        }

        /// <summary>
        /// EndGame layer, first of the end of day. EndOfDayManager moves CurrentDay on only when
        /// no days are skipped; otherwise the day is moved on here.
        /// </summary>
        public void EndDay()
        {
            if (_survivalData.DaysToSkip != 0)
            {
                _survivalData.CurrentDay++;
            }
        }

        /// <summary>
        /// ReportEvents layer: today's survival event reports the player's choice, then the report
        /// and expedition events of today and of any day left behind run.
        /// </summary>
        public void RunReportEvents()
        {
            // Events scheduled while these run land on today or later, never before the index.
            for (int i = 0; i < _scheduledDays.Count && _scheduledDays[i].Day <= _currentDayNumber; i++)
            {
                _scheduledDays[i].ExecuteEndDay();
            }

            _reportEventsRun = true;
        }

        /// <summary>
        /// SystemEvents layer: the system events run, then the finished days are dropped.
        /// </summary>
        public void RunSystemEvents()
        {
            for (int i = 0; i < _scheduledDays.Count && _scheduledDays[i].Day <= _currentDayNumber; i++)
            {
                _scheduledDays[i].ExecuteSystemsEvents();
            }

            _systemEventsRun = true;
            _scheduledDays.RemoveAll(d => d.Day <= _currentDayNumber);
        }

        /// <summary>
        /// ActionEvents layer: the new day starts.
        /// </summary>
        public void StartNewDay()
        {
            StartDay();
        }

        #endregion

        #region PRIVATE_METHODS

        private void SetCurrentDay()
        {
            _currentDayNumber = _survivalData.DisplayDay;
            _dayStarted = false;
            _reportEventsRun = false;
            _systemEventsRun = false;
        }

        /// <summary>
        /// Picks the day's survival event (the scheduled one whose conditions pass, else one drawn
        /// from the active decks) and runs its prepare and action phases.
        /// </summary>
        private void StartDay()
        {
            SetCurrentDay();

            ScheduleEvent dayEvent = TakeScheduledSurvivalEvent();
            if (dayEvent == null)
            {
                dayEvent = DrawSurvivalEvent();
            }

            ScheduledDay today = GetOrCreateDay(_currentDayNumber);
            if (dayEvent != null)
            {
                today.AddEvent(dayEvent);
            }

            _dayStarted = true;
            today.ExecuteNewDay();
        }

        /// <summary>
        /// Survival events of today and of days left behind are taken off their days in order;
        /// the first that may run is today's, later ones move on.
        /// </summary>
        private ScheduleEvent TakeScheduledSurvivalEvent()
        {
            ScheduleEvent chosen = null;

            // Events moved on land after today, so the days looked at keep their places.
            for (int i = 0; i < _scheduledDays.Count && _scheduledDays[i].Day <= _currentDayNumber; i++)
            {
                ScheduledDay day = _scheduledDays[i];
                while (day.HasSurvivalEvent())
                {
                    ScheduleEvent candidate = day.GetMainEvent();
                    bool ignoreCondition = day.IgnoreCondition;
                    bool forceSchedule = day.ForceSchedule;
                    RemoveSurvivalEvent(day, candidate);

                    if (chosen != null)
                    {
                        PlaceSurvivalEvent(candidate, _currentDayNumber + 1, forceSchedule, ignoreCondition);
                    }
                    else if (ignoreCondition || CanRunToday(candidate))
                    {
                        chosen = candidate;
                    }
                }
            }

            return chosen;
        }

        private bool CanRunToday(ScheduleEvent candidate)
        {
            _checkedEvent = candidate;
            _rescheduleRequested = false;

            bool canRun = ((SurvivalEvent)candidate.Event).CanBeDrawn(true);

            _checkedEvent = null;
            if (!canRun && _rescheduleRequested)
            {
                PlaceSurvivalEvent(candidate, Mathf.Max(_currentDayNumber + _rescheduleDelay, _currentDayNumber + 1), _rescheduleForced, false);
            }

            return canRun;
        }

        /// <summary>
        /// Draws from an active deck chosen by the decks' probabilities. An event from a character
        /// deck gets that deck's character. Tags blocked or freed since the last draw first reach
        /// the active decks.
        /// </summary>
        private ScheduleEvent DrawSurvivalEvent()
        {
            if (EventManager.Instance == null)
            {
                return null;
            }

            EventTagList tagList = EventManager.EventTagList;
            if (tagList.IsDirty)
            {
                for (int i = 0; i < EventManager.ActiveDecks.Count; i++)
                {
                    EventManager.ActiveDecks[i].Recalculate(tagList.EventTags);
                }

                tagList.SetAsClean();
            }

            for (int attempt = 0; attempt < MAX_DRAW_ATTEMPTS; attempt++)
            {
                Deck deck = PickDeck(EventManager.ActiveDecks);
                if (deck == null)
                {
                    return null;
                }

                SurvivalEvent survivalEvent = deck.GetRandomEvent();
                if (survivalEvent == null || !survivalEvent.CanBeDrawn(false))
                {
                    continue;
                }

                ScheduleEvent scheduleEvent = new ScheduleEvent(survivalEvent);
                CharacterDeck characterDeck = deck as CharacterDeck;
                if (characterDeck != null)
                {
                    CharacterParameter parameter = characterDeck.GetCharacterParameter();
                    if (survivalEvent.ContainsParameter(parameter.Name))
                    {
                        scheduleEvent.AddCharacterParameter(parameter);
                    }
                }

                return scheduleEvent;
            }

            return null;
        }

        /// <summary>
        /// Weighted by DeckProbability among the active decks that have events to draw; all at 0
        /// gives each the same chance.
        /// </summary>
        private Deck PickDeck(List<Deck> decks)
        {
            List<Deck> candidates = new List<Deck>();
            float probabilitySum = 0;
            for (int i = 0; i < decks.Count; i++)
            {
                if (decks[i] != null && decks[i].IsActive && (decks[i].HasActiveEvents() || decks[i].HasDiscardedEvents()))
                {
                    candidates.Add(decks[i]);
                    probabilitySum += decks[i].DeckProbability;
                }
            }

            if (candidates.Count == 0)
            {
                return null;
            }

            if (probabilitySum <= 0)
            {
                return candidates[Random.Range(0, candidates.Count)];
            }

            float roll = Random.Range(0.0f, probabilitySum);
            for (int i = 0; i < candidates.Count; i++)
            {
                roll -= candidates[i].DeckProbability;
                if (roll < 0)
                {
                    return candidates[i];
                }
            }

            return candidates[candidates.Count - 1];
        }

        private void PlaceSurvivalEvent(ScheduleEvent scheduleEvent, int day, bool forceSchedule, bool ignoreCondition)
        {
            ScheduledDay target = GetOrCreateDay(day);
            while (!forceSchedule && target.HasSurvivalEvent())
            {
                target = GetOrCreateDay(++day);
            }

            if (target.HasSurvivalEvent())
            {
                ScheduleEvent displaced = target.GetMainEvent();
                bool displacedForced = target.ForceSchedule;
                bool displacedIgnoresCondition = target.IgnoreCondition;
                RemoveSurvivalEvent(target, displaced);
                AddSurvivalEvent(target, scheduleEvent, forceSchedule, ignoreCondition);
                PlaceSurvivalEvent(displaced, day + 1, displacedForced, displacedIgnoresCondition);
                return;
            }

            AddSurvivalEvent(target, scheduleEvent, forceSchedule, ignoreCondition);
        }

        private void AddSurvivalEvent(ScheduledDay day, ScheduleEvent scheduleEvent, bool forceSchedule, bool ignoreCondition)
        {
            day.AddEvent(scheduleEvent);
            day.ForceSchedule = forceSchedule;
            day.IgnoreCondition = ignoreCondition;
        }

        private void RemoveSurvivalEvent(ScheduledDay day, ScheduleEvent scheduleEvent)
        {
            day.RemoveEvent((SurvivalEvent)scheduleEvent.Event);
            day.ForceSchedule = false;
            day.IgnoreCondition = false;
        }

        /// <summary>
        /// Today, or tomorrow once today's step for this kind of event has run.
        /// </summary>
        private int GetEarliestDay(LanterixEvent lanterixEvent)
        {
            bool stepRun;
            if (lanterixEvent is SurvivalEvent)
            {
                stepRun = _dayStarted;
            }
            else if (lanterixEvent is ExpeditionEvent || lanterixEvent is ReportEvent)
            {
                stepRun = _reportEventsRun;
            }
            else
            {
                stepRun = _systemEventsRun;
            }

            return stepRun ? _currentDayNumber + 1 : _currentDayNumber;
        }

        private ScheduledDay GetOrCreateDay(int dayNumber)
        {
            int index = 0;
            while (index < _scheduledDays.Count && _scheduledDays[index].Day < dayNumber)
            {
                index++;
            }

            if (index < _scheduledDays.Count && _scheduledDays[index].Day == dayNumber)
            {
                return _scheduledDays[index];
            }

            ScheduledDay day = new ScheduledDay(dayNumber);
            _scheduledDays.Insert(index, day);
            return day;
        }

        #endregion

        #region ISaveable

        /// <summary>
        /// CurrentDayNumber is the day the saved game goes on with: the save is written during the
        /// end of day, when SurvivalData already counts the new day.
        /// </summary>
        public string Serialize()
        {
            SchedulerWrapper wrapper = new SchedulerWrapper
            {
                CurrentDayNumber = _survivalData.DisplayDay,
                Days = new List<ScheduledDayWrapper>()
            };

            for (int i = 0; i < _scheduledDays.Count; i++)
            {
                wrapper.Days.Add(_scheduledDays[i].Save());
            }

            return JsonUtility.ToJson(wrapper);
        }

        public void Deserialize(string jsonData)
        {
            SchedulerWrapper wrapper = JsonUtility.FromJson<SchedulerWrapper>(jsonData);

            _currentDayNumber = wrapper.CurrentDayNumber;
            _scheduledDays = new List<ScheduledDay>();
            if (wrapper.Days != null)
            {
                for (int i = 0; i < wrapper.Days.Count; i++)
                {
                    _scheduledDays.Add(new ScheduledDay(wrapper.Days[i], _saveEvent));
                }
            }

            _scheduledDays.Sort();
            _loadedFromSave = true;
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
        /// Clears the days. The mission's events and decks, and the skipped days a mission sets
        /// before its game is reset, are left as they are.
        /// </summary>
        public void ResetData()
        {
            _scheduledDays = new List<ScheduledDay>();
            _currentDayNumber = 0;
            _dayStarted = false;
            _reportEventsRun = false;
            _systemEventsRun = false;
            _loadedFromSave = false;
            _checkedEvent = null;
        }

        public override string GuidPrefix => SCHEDULER_PREFIX;

        #endregion
    }
}
