/*
 * A deck event that runs in three steps, one per Run call: the prepare, action and report nodes,
 * in that order. CanBeDrawn decides whether the event may be drawn by running its condition events
 * in sequence and requiring each to report true. At start the event takes its configured end state
 * and pushes itself to the active decks through EventManager. After the report step, that state
 * decides whether the event returns to READY or becomes FINISHED. Older save versions fall back to
 * default flags.
 */
using System.Collections.Generic;
using RG.Core.Base;
using RG.Lanterix.Survival;
using UnityEngine;
using NodeEditorFramework;

namespace RG.Lanterix.EventEditor
{
    [NodeCanvasType("Event Editor/Survival Event", "Create new Survival Event",
        "New Survival Event", "Create new Survival Event")]
    [CreateAssetMenu(menuName = "60 Lanterix!/Event Editor/New Survival Event")]
    public class SurvivalEvent : LanterixEvent
    {
        #region SERIALIZED_FIELDS
        
        [SerializeField]
        [Tooltip("Condition event which verify if event can be drawn for current day")]
        private List<ConditionEvent> _conditionEvents;

        [SerializeField]
        private bool _wasEventExecuted;

        [SerializeField]
        [Tooltip("Starting State for this event.")]
        private EEventState _startState = EEventState.ACTIVE;

        [SerializeField]
        [Tooltip("End State for this event that will be set when event was finished.")]
        private EEventState _endState = EEventState.JUNKED;

        [SerializeField]
        [Tooltip("Tags for which event will be restricted")]
        private List<EventTag> _tags = new List<EventTag>();
        
        [SerializeField]
        private bool _wasEventSuccessful = true;
        #endregion

        #region PROPERTIES
        
        public bool WasEventExecuted => _wasEventExecuted;

        public EEventState StartState => _startState;

        public EEventState EndState => _endState;

        public EEventState  CurrentState { get; private set; }
        public List<EventTag> Tags => _tags;
        
        public bool WasEventSuccessful
        {
            get => _wasEventSuccessful;
            set => _wasEventSuccessful = value;
        }

        #endregion


        #region PUBLIC_METHODS

        /// <summary>
        /// Checks if this survival event can be drawn inside deck for current day.
        /// </summary>
        /// <param name="isScheduled"> is this survival event scheduled</param>
        /// <returns></returns>
        public bool CanBeDrawn(bool isScheduled = false)
        {
            // With no condition list, or an empty one, the event is always drawable. Null entries
            // are skipped. The loop stops at the first condition whose Result is false, so later
            // conditions are not run. Example: conditions returning true, false, true run only the
            // first two and give false.
            if (_conditionEvents != null && _conditionEvents.Count > 0)
            {
                bool result = true;
                for (var i = 0; i < _conditionEvents.Count; i++)
                {
                    if (_conditionEvents[i] == null) continue;
                    // Set before Run so that the condition node can read whether this draw is
                    // scheduled.
                    _conditionEvents[i].IsEventScheduled = isScheduled;

                    _conditionEvents[i].Run();
                    result &= _conditionEvents[i].Result;

                    if (!result) break;
                }

                return result;
            }

            return true;
        }

        /// <summary>
        /// Forwards to the base OnEnable so that the canvas still registers with its SaveEvent.
        /// </summary>
        private void OnEnable()
        {
            base.OnEnable();
        }

        #endregion

        protected override void SetInitialPhase()
        {
            // CurrentState becomes the configured end state before any node runs, and the decks
            // are updated immediately. The decks therefore already hold the new state while the
            // prepare, action and report nodes execute.
            CurrentState = _endState;

            EventManager.UpdateEventInDecks(this);
            CurrentPhase = ELanterixEventPhase.PREPARE;
        }
        
        /// <summary>
        /// The order is PREPARE, then ACTION, then REPORT. After REPORT the phase becomes READY if
        /// the state is DISCARDED or ACTIVE, and FINISHED otherwise. With the default end state
        /// JUNKED, the third Run call finishes the event. With end state ACTIVE, the event returns
        /// to READY, and the next Run starts over from SetInitialPhase.
        /// </summary>
        protected override void UpdateCurrentPhase()
        {
            switch (CurrentPhase)
            {
                case ELanterixEventPhase.PREPARE:
                    CurrentPhase = ELanterixEventPhase.ACTION;
                    break;
                case ELanterixEventPhase.ACTION:
                    CurrentPhase = ELanterixEventPhase.REPORT;
                    break;
                case ELanterixEventPhase.REPORT:
                    if (CurrentState == EEventState.DISCARDED || CurrentState == EEventState.ACTIVE)
                    {
                        CurrentPhase = ELanterixEventPhase.READY;
                    }
                    else
                    {
                        CurrentPhase = ELanterixEventPhase.FINISHED;
                    }
                    break;
            }
        }
        
        protected override void Execute()
        {
            switch (CurrentPhase)
            {
                case ELanterixEventPhase.PREPARE:
                    ExecuteNode("EE_OnPrepareNode");
                    // The executed flag is set only on the prepare step, after its node has run.
                    _wasEventExecuted = true;
                    break;
                case ELanterixEventPhase.ACTION:
                    ExecuteNode("EE_OnActionNode");
                    break;
                case ELanterixEventPhase.REPORT:
                    ExecuteNode("EE_OnReportNode");
                    break;
            }
        }
        
        protected override void EndEvent()
        {

        }
        
        protected override void InfoGUI()
        {
        }
        
        public override string Serialize()
        {
            // The wrapper field WasEventExecute carries _wasEventExecuted.
            return JsonUtility.ToJson(new SurvivalCurrentStateWrapper
            {
                CurrentPhase = CurrentPhase,
                CurrentState = CurrentState,
                WasEventExecute = _wasEventExecuted,
                WasEventSuccessful = _wasEventSuccessful
            });
        }

        public override void Deserialize(string jsonData)
        {
            SurvivalCurrentStateWrapper wrapper = JsonUtility.FromJson<SurvivalCurrentStateWrapper>(jsonData);
            
            CurrentState = wrapper.CurrentState;
            CurrentPhase = wrapper.CurrentPhase;
            // For SaveVersion 3 or lower, the stored flags are ignored and replaced with executed
            // false and successful true, the same values ResetData uses. This step reads
            // _saveEvent, so it needs a SaveEvent assigned.
            if (_saveEvent.SaveVersion > 3)
            {
                _wasEventExecuted = wrapper.WasEventExecute;
                _wasEventSuccessful = wrapper.WasEventSuccessful;
            }
            else
            {
                _wasEventSuccessful = true;
                _wasEventExecuted = false;
            }
        }

        /// <summary>
        /// Returns the event to READY in its configured start state, so the next Run begins again
        /// at the prepare step.
        /// </summary>
        public override void ResetData()
        {
            CurrentPhase = ELanterixEventPhase.READY;
            CurrentState = _startState;
            _wasEventExecuted = false;
            _wasEventSuccessful = true;
        }
    }
}
