/*
 * Holds everything scheduled for one day number, sorting events into survival, expedition, report
 * and system lists by their runtime type. Callers fill it through the AddEvent overloads and run
 * it through ExecuteNewDay, ExecuteEndDay and ExecuteSystemsEvents. Save and the wrapper
 * constructor persist and rebuild it, one ScheduleEvent at a time. CompareTo orders instances by
 * Day, so a collection of days can be sorted into calendar order.
 */
using System.Collections.Generic;
using RG.Core.SaveSystem;
using RG.Lanterix.EventEditor;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    [System.Serializable]
    public class ScheduledDay : System.IComparable
    {
        [SerializeField]
        private int     _day;
        
        /// <summary>
        /// Both flags are only stored, exposed through properties and carried through the wrapper;
        /// nothing in this class reads them.
        /// </summary>
        [SerializeField]
        private bool    _forceSchedule;  
        
        [SerializeField]
        private bool    _ignoreCondition;

        /// <summary>
        /// Although this is a list, only its first entry acts as the day's main event: the
        /// SurvivalEvent property, GetMainEvent and Save all read index 0.
        /// </summary>
        [SerializeField]
        private List<ScheduleEvent> _survivalEvents = new List<ScheduleEvent>();
        
        [SerializeField]
        private List<ScheduleEvent> _expeditionEvents = new List<ScheduleEvent>();
        
        [SerializeField]
        private List<ScheduleEvent> _reportEvents = new List<ScheduleEvent>();
        
        [SerializeField]
        private List<ScheduleEvent> _systemEvents = new List<ScheduleEvent>();

        #region CONTRUCTOR
        /// <summary>
        /// All four lists start empty and both flags start false.
        /// </summary>
        public ScheduledDay(int day)
        {
            _day                = day;
            _survivalEvents     = new List<ScheduleEvent>();
            _expeditionEvents   = new List<ScheduleEvent>();
            _reportEvents       = new List<ScheduleEvent>();
            _systemEvents         = new List<ScheduleEvent>();
        }

        public ScheduledDay(ScheduledDayWrapper wrapper, SaveEvent saveEvent)
        {
            _day        = wrapper.Day;
            _ignoreCondition = wrapper.IgnoreCondition;
            _forceSchedule = wrapper.ForceSchedule;
            
            // When the saved survival slot has an empty EventName, _survivalEvents keeps the empty
            // list from its field initializer, which runs before this body. The day then loads
            // with no survival event rather than a null list.
            if (!string.IsNullOrEmpty(wrapper.SurvivalEvent.EventName))
            {
               _survivalEvents = new List<ScheduleEvent>{new ScheduleEvent(wrapper.SurvivalEvent, saveEvent)};
            }
            
            _expeditionEvents = new List<ScheduleEvent>();
            for (int i = 0; i < wrapper.ExpeditionEvent.Count; i++)
            {
                
                _expeditionEvents.Add(new ScheduleEvent(wrapper.ExpeditionEvent[i],saveEvent));    
            }
            
            _reportEvents = new List<ScheduleEvent>();
            for (int i = 0; i < wrapper.ReportEvent.Count; i++)
            {
                
                _reportEvents.Add(new ScheduleEvent(wrapper.ReportEvent[i],saveEvent));    
            }

            _systemEvents = new List<ScheduleEvent>();
            for (int i = 0; i < wrapper.SystemEvent.Count; i++)
            {
                
                _systemEvents.Add(new ScheduleEvent(wrapper.SystemEvent[i],saveEvent));    
            }
        }
        #endregion

        #region PROPERTIES
        public SurvivalEvent SurvivalEvent
        {
            get
            {
                if (_survivalEvents == null)
                    return null;

                if (_survivalEvents.Count > 0)
                {
                    if (_survivalEvents[0]== null)
                    {
                        return null;
                    }
                    // The cast throws if the first entry's Event is some other LanterixEvent type.
                    // AddEvent(ScheduleEvent) routes only SurvivalEvent instances into this list.
                    return (SurvivalEvent) _survivalEvents[0].Event;
                }

                return null;
            }
        }

        public ExpeditionEvent ExpeditionEvent
        {
            get
            {
                // The cast yields null when the first entry's Event is null and throws
                // InvalidCastException when that Event is another event type. An empty list gives
                // null.
                return _expeditionEvents.Count > 0 ? (ExpeditionEvent) _expeditionEvents[0].Event : null;
            }
        }
        public bool ForceSchedule
        {
            get => _forceSchedule;
            set => _forceSchedule = value;
        }

        public bool IgnoreCondition
        {
            get => _ignoreCondition;
            set => _ignoreCondition = value;
        }

        public int Day
        {
            get => _day;
            set => _day = value;
        }
        #endregion
        #region FUNCTIONS
        /// <summary>
        /// Only the first survival entry is written because the wrapper has a single slot for it;
        /// any further survival entries are not saved. The other three lists are written in full
        /// and in order.
        /// </summary>
        public ScheduledDayWrapper Save()
        {
            ScheduledDayWrapper wrapper = new ScheduledDayWrapper
            {
                Day = _day,
                SurvivalEvent = default(ScheduleEventWrapper),
                ExpeditionEvent = new List<ScheduleEventWrapper>(),
                ReportEvent = new List<ScheduleEventWrapper>(),
                SystemEvent = new List<ScheduleEventWrapper>(),
                IgnoreCondition = _ignoreCondition,
                ForceSchedule = _forceSchedule
            };

            if (_survivalEvents != null && _survivalEvents.Count > 0)
            {
                wrapper.SurvivalEvent = _survivalEvents[0].Save();
            }

            for (int i = 0; i < _expeditionEvents.Count; i++)
            {
                wrapper.ExpeditionEvent.Add(_expeditionEvents[i].Save());
            }
            
            for (int i = 0; i < _reportEvents.Count; i++)
            {
                wrapper.ReportEvent.Add(_reportEvents[i].Save());
            }
            
            for (int i = 0; i < _systemEvents.Count; i++)
            {
                wrapper.SystemEvent.Add(_systemEvents[i].Save());
            }


            return wrapper;
        }
        /// <summary>
        /// This counts entries, not events, so an entry whose Event is null still counts as a
        /// survival event.
        /// </summary>
        public bool HasSurvivalEvent()
        {
            return _survivalEvents.Count > 0;
        }
        /// <summary>
        /// Lists run in the order survival, report, expedition, each in insertion order. System
        /// events are not run here; ExecuteSystemsEvents handles them.
        /// </summary>
        public void ExecuteEndDay()
        {
            for (int i = 0; i < _survivalEvents.Count; i++)
            {
                _survivalEvents[i].RunEventWithScheduledParameters();
            }
            
            for (int i = 0; i < _reportEvents.Count; i++)
            {
                _reportEvents[i].RunEventWithScheduledParameters();
            }

           
            for (int i = 0; i < _expeditionEvents.Count; i++)
            {
                _expeditionEvents[i].RunEventWithScheduledParameters();
            }

        }
        
        public void ExecuteSystemsEvents()
        {   
            // Keep running the events until the list stops growing;
            // running an event can add new events to the list.

            int eventCount = 0;
            
            // Example: if 3 events grow the list to 5, the next pass runs only the 2 new ones.
            // The loop stops only after a pass adds nothing, so events that each add another
            // event keep it going.
            while (eventCount < _systemEvents.Count)
            {
                // startIndex is where the previous pass stopped, so within one call each entry
                // runs once.
                int startIndex = eventCount;
                // The count is taken before the pass, so events added during it are left out and
                // run in the next pass.
                eventCount = _systemEvents.Count;
                
                for (int i = startIndex; i < eventCount; i++)
                {
                    _systemEvents[i].RunEventWithScheduledParameters();
                }
            }
        
        }
        /// <summary>
        /// Only the survival list is touched here; the other lists keep their entries unrun.
        /// </summary>
        public void ExecuteNewDay()
        {
            for (int i = 0; i < _survivalEvents.Count; i++)
            {
                _survivalEvents[i].RunEventWithScheduledParameters();
                _survivalEvents[i].RunEventWithScheduledParameters();
            }
        }
        
        /// <summary>
        /// Routing uses "is" checks on the runtime type of Event, so a subclass lands in the first
        /// matching list. A null Event fails every check and lands in the system list. The entry's
        /// parameters are kept as given.
        /// </summary>
        public void AddEvent(ScheduleEvent scheduledEvent)
        {
            if (scheduledEvent.Event is SurvivalEvent)
            {
                _survivalEvents.Add(scheduledEvent);
            }
            else if (scheduledEvent.Event is ExpeditionEvent)
            {
                _expeditionEvents.Add(scheduledEvent);
            }
            else if (scheduledEvent.Event is ReportEvent)
            {
                _reportEvents.Add(scheduledEvent);
            }
            else
            {
                _systemEvents.Add(scheduledEvent);
            }
        }

        /// <summary>
        /// These typed overloads wrap the event in a ScheduleEvent with empty parameter lists.
        /// </summary>
        public void AddEvent(ExpeditionEvent expeditionEvent)
        {
            _expeditionEvents.Add(new ScheduleEvent(expeditionEvent));
        }

        public void AddEvent(SurvivalEvent survivalEvent)
        {
            _survivalEvents.Add(new ScheduleEvent(survivalEvent));
        }
        
        public void AddEvent(ReportEvent reportEvent)
        {
            _reportEvents.Add(new ScheduleEvent(reportEvent));
        }
        
        public void AddEvent(SystemEvent systemEvent)
        {
            _systemEvents.Add(new ScheduleEvent(systemEvent));
        }

        /// <summary>
        /// Find calls Equals on each entry's Event, so every entry needs a non-null Event. When
        /// nothing matches, Find returns null and Remove(null) returns false unless the list holds
        /// a null entry. Only the first match is removed.
        /// </summary>
        public bool RemoveEvent(SurvivalEvent survivalEvent)
        {
            return _survivalEvents.Remove
                (_survivalEvents.Find(e=>e.Event.Equals(survivalEvent)));
        }

        /// <summary>
        /// This throws ArgumentOutOfRangeException when the survival list is empty;
        /// HasSurvivalEvent tells whether index 0 exists.
        /// </summary>
        public ScheduleEvent GetMainEvent()
        {
            return _survivalEvents[0];
        }
        public bool RemoveEvent(ExpeditionEvent expeditionEvent)
        {
            return _expeditionEvents.Remove
            ( _expeditionEvents.Find(e=>e.Event.Equals(expeditionEvent)));
        }

        public bool RemoveEvent(ReportEvent reportEvent)
        {
            return _reportEvents.Remove
            (_reportEvents.Find(e=>e.Event.Equals(reportEvent)));
        }
        
        public bool RemoveEvent(SystemEvent systemEvent)
        {
            return _systemEvents.Remove
            ( _systemEvents.Find(e=>e.Event.Equals(systemEvent)));
        }


        /// <summary>
        /// Returning 1 for null places null before every day. A non-ScheduledDay argument throws
        /// InvalidCastException. Example: comparing day 3 with day 5 gives a negative result, so
        /// day 3 sorts first.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null) return 1;

            ScheduledDay scheduledDay = (ScheduledDay)obj;
            return Day.CompareTo(scheduledDay.Day);
        }
        #endregion
    }
}
