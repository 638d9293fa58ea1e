/*
 * Weighted random pool of survival events. The authored entries are sorted into runtime piles
 * (active, discarded, junked and not-to-draw) by each event's own state. The piles are rebuilt on
 * activation and kept in step afterwards through UpdateEventInArraysBasingOnItsState.
 * GetRandomEvent draws from the active pile by entry weight, falling back to the discarded pile
 * when no active entry is drawable. SetActive moves the deck between states and registers it with
 * EventManager; only the state goes through the save system, while the piles come from event
 * states.
 */
using System;
using System.Collections.Generic;
using RG.Core.Base;
using RG.Core.SaveSystem;
using RG.Lanterix.EventEditor;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    [Serializable]
    [CreateAssetMenu(fileName = "New Deck", menuName = "60 Lanterix!/Event Editor/New Deck")]
    public class Deck : RGScriptableObject, ISaveable
    {
        
        private const string DECK_GUID_PREFIX = "deck";
        /// <summary>
        /// Entries weighted below this are left out of the weighted draw and of the count that
        /// decides which pile to draw from.
        /// </summary>
        private const float MIN_EVENT_PROBABILITY = 0.001f;
        [SerializeField, Range(0.0f, 1.0f)]
        private float _deckProbability;

        [SerializeField] private SurvivalEventDeckArrayElement[] _survivalEvents;
        [SerializeField] private SaveEvent _saveEvent;

        /// <summary>
        /// The runtime piles are not serialized, so they stay empty until
        /// AssignEventsToArraysBasingOrTheyState fills them.
        /// </summary>
        [NonSerialized] private List<SurvivalEventDeckArrayElement> _activeEvents = new List<SurvivalEventDeckArrayElement>();
        [NonSerialized] private List<SurvivalEventDeckArrayElement> _discardedEvents = new List<SurvivalEventDeckArrayElement>();
        [NonSerialized] private List<SurvivalEventDeckArrayElement> _junkedEvents = new List<SurvivalEventDeckArrayElement>();
        [NonSerialized] private List<SurvivalEventDeckArrayElement> _notToDrawnEvents = new List<SurvivalEventDeckArrayElement>();
        public DeckState CurrentState { get; protected set; }
        public bool IsActive => CurrentState == DeckState.ACTIVATED;
        public float DeckProbability => _deckProbability;
        
        public void Recalculate(List<EventTag> tags)
        {
            // All four piles are rebuilt first, so filtering always starts from the events'
            // current states.
            AssignEventsToArraysBasingOrTheyState();
            
            // The loop walks backwards so RemoveAt does not shift an unvisited entry into the
            // current index; the break moves an event only once even if several of its tags match.
            for (int i = _activeEvents.Count - 1; i >= 0; i--)
            {
                for (int j = 0; j < tags.Count; j++)
                {
                    if (_activeEvents[i].SurvivalEvent.Tags.Contains(tags[j]))
                    {
                        _notToDrawnEvents.Add(_activeEvents[i]);
                        _activeEvents.RemoveAt(i);
                        break;
                    }
                }
            }

            // Discarded events get the same tag filtering, so a tagged event cannot return through
            // the discard fallback of GetRandomEvent.
            for (int i = _discardedEvents.Count - 1; i >= 0; i--)
            {
                for (int j = 0; j < tags.Count; j++)
                {
                    if (_discardedEvents[i].SurvivalEvent.Tags.Contains(tags[j]))
                    {
                        _notToDrawnEvents.Add(_discardedEvents[i]);
                        _discardedEvents.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        public bool HasActiveEvents()
        {
            return _activeEvents.Count > 0;
        }
        
        public bool HasDiscardedEvents()
        {
            return _discardedEvents.Count > 0;
        }

        private void OnEnable()
        {
            Register();
        }

        private void OnDestroy()
        {
            Unregister();
        }

        public void InitializeDeck()
        {
            AssignEventsToArraysBasingOrTheyState();
        }
        
        public void AssignEventsToArraysBasingOrTheyState()
        {
            _activeEvents.Clear();
            _discardedEvents.Clear();
            _junkedEvents.Clear();
            _notToDrawnEvents.Clear();
            for (int i = 0; i < _survivalEvents.Length; i++)
            {
                if (_survivalEvents[i].SurvivalEvent == null)
                {
                    // A missing event is logged and skipped, which leaves it out of every pile.
                    Debug.LogError(String.Format("There is \"None\" event in {0} deck that was being activated.", name));
                    continue;
                }

                // Events that cannot be drawn go to the not-to-draw pile whatever their state.
                if (_survivalEvents[i].SurvivalEvent.CanBeDrawn(false))
                {
                    switch (_survivalEvents[i].SurvivalEvent.CurrentState)
                    {
                        case EEventState.ACTIVE:
                            _activeEvents.Add(_survivalEvents[i]);
                            break;
                        case EEventState.DISCARDED:
                            _discardedEvents.Add(_survivalEvents[i]);
                            break;
                        case EEventState.JUNKED:
                            _junkedEvents.Add(_survivalEvents[i]);
                            break;
                        default:
                            // Any state other than the three pile states stops the rebuild with an
                            // exception.
                            throw new ArgumentOutOfRangeException();
                    }
                }
                else
                {
                    _notToDrawnEvents.Add(_survivalEvents[i]);
                }
            }
        }

        public void UpdateEventInArraysBasingOnItsState(SurvivalEvent survivalEvent)
        {
            SurvivalEventDeckArrayElement deckEvent = FindDeckEvent(survivalEvent);
            // Events that are not in this deck are ignored.
            if (deckEvent == null)
            {
                return;
            }

            // First the entry is dropped from any pile that no longer matches the event's state,
            // then added to the matching pile below; the Contains checks keep an entry from being
            // listed twice.
            if (_activeEvents.Contains(deckEvent) && deckEvent.SurvivalEvent.CurrentState != EEventState.ACTIVE)
            {
                _activeEvents.Remove(deckEvent);
            }
            if (_discardedEvents.Contains(deckEvent) && deckEvent.SurvivalEvent.CurrentState != EEventState.DISCARDED)
            {
                _discardedEvents.Remove(deckEvent);
            }
            if (_junkedEvents.Contains(deckEvent) && deckEvent.SurvivalEvent.CurrentState != EEventState.JUNKED)
            {
                _junkedEvents.Remove(deckEvent);
            }

            switch (survivalEvent.CurrentState)
            {
                case EEventState.ACTIVE:
                    if (!_activeEvents.Contains(deckEvent))
                    {
                        _activeEvents.Add(deckEvent);
                    }
                    break;
                case EEventState.DISCARDED:
                    if (!_discardedEvents.Contains(deckEvent))
                    {
                         _discardedEvents.Add(deckEvent);
                    }
                    break;
                case EEventState.JUNKED:
                    if (!_junkedEvents.Contains(deckEvent))
                    {
                         _junkedEvents.Add(deckEvent);   
                    }
                    break;
                default:
                    // As in the rebuild, an unknown state throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public SurvivalEventDeckArrayElement FindDeckEvent(SurvivalEvent survivalEvent)
        {
            for (int i = 0; i < _survivalEvents.Length; i++)
            {
                // Event references are compared, and the first matching entry is returned.
                if (_survivalEvents[i].SurvivalEvent == survivalEvent)
                {
                    return _survivalEvents[i];
                }
            }

            return null;
        }

        public SurvivalEvent GetRandomEvent()
        {
            // Example: if the active entries are weighted 0.0005 and 0, no active event counts as
            // drawable, so the discarded pile is used even though the active pile is not empty.
            List<SurvivalEventDeckArrayElement> mainDeck = CountAvailableEvents(_activeEvents) > 0 ? _activeEvents : _discardedEvents;

            // Null means the chosen pile is empty; this includes the case where active entries
            // exist but none is drawable and nothing is discarded.
            if (mainDeck.Count == 0)
            {
                return null;
            }
            
            float sumEventsProbability = SumEventsProbability(mainDeck);

            // A zero sum means every entry in the pile is below the minimum weight; the draw then
            // ignores weights and picks any entry uniformly.
            if (sumEventsProbability <= 0)
            {
                return GetRandomEventBasedOnRandomIndex(mainDeck);
            }
            
            return GetRandomEventBasedOnProbability(mainDeck, sumEventsProbability);
        }

        private int CountAvailableEvents(List<SurvivalEventDeckArrayElement> events)
        {
            int amount = 0;
            for (int i = 0; i < events.Count; i++)
            {
                if (events[i].Probability >= MIN_EVENT_PROBABILITY)
                {
                    amount++;
                }
            }

            return amount;
        }
        
        private SurvivalEvent GetRandomEventBasedOnRandomIndex(List<SurvivalEventDeckArrayElement> events)
        {
            // The integer overload excludes the upper bound, so the index stays inside the list.
            int randomIndex = UnityEngine.Random.Range(0, events.Count);

            return events[randomIndex].SurvivalEvent;
        }
        
        private SurvivalEvent GetRandomEventBasedOnProbability(List<SurvivalEventDeckArrayElement> events, float probabilitySum)
        {
            // Example: weights 0.5, 0.0005 and 0.3 give a sum of 0.8; a roll of 0.6 misses [0,
            // 0.5), skips the tiny entry and falls in [0.5, 0.8), so the third event is returned.
            float randomFloat = UnityEngine.Random.Range(0.0f, probabilitySum);

            float minRange = 0.0f;
            for (int i = 0; i < events.Count; i++)
            {
                // Ignore events that should not be drawn.
                if (events[i].Probability < MIN_EVENT_PROBABILITY)
                {
                    continue;
                }
                
                // Each drawable entry owns a half-open slice of the summed range, so the width of
                // its slice matches its weight.
                if (randomFloat >= minRange && randomFloat < minRange + events[i].Probability)
                {
                    return events[i].SurvivalEvent;
                }

                minRange += events[i].Probability;
            }

            // This is reached only when the roll lands in no slice.
            return null;
        }

        private float SumEventsProbability(List<SurvivalEventDeckArrayElement> events)
        {
            float sumEventsProbability = 0;
            for (int i = 0; i < events.Count; i++)
            {
                // Ignore events that should not be drawn.
                if (events[i].Probability < MIN_EVENT_PROBABILITY)
                {
                    continue;
                }
                
                sumEventsProbability += events[i].Probability;
            }

            return sumEventsProbability;
        }

        /// <summary>
        /// The piles are built before registering, so the tag filtering that
        /// RegisterDeckInListenerList may apply through Recalculate is kept.
        /// </summary>
        public virtual void SetActive(bool activate)
        {
            if (activate && CurrentState != DeckState.ACTIVATED)
            {
                // The state is set before EventManager registration, and the state checks make
                // repeated calls with the same value do nothing.
                CurrentState = DeckState.ACTIVATED;
                InitializeDeck();
                EventManager.RegisterDeckInListenerList(this);
            }
            else if(!activate && CurrentState != DeckState.DEACTIVATED)
            {
                CurrentState = DeckState.DEACTIVATED;
                EventManager.UnregisterDeckFromListenerList(this);
            }
        }

        public SaveEvent SaveEvent
        {
            get => _saveEvent;
            set => _saveEvent = value;
        }
         
        public virtual string Serialize()
        {
            DeckCurrentStateWrapper stateWrapper = new DeckCurrentStateWrapper()
            {
                CurrentState = CurrentState
            };
            return JsonUtility.ToJson(stateWrapper);
        }

        public virtual void Deserialize(string jsonData)
        {
            DeckCurrentStateWrapper stateWrapper = JsonUtility.FromJson<DeckCurrentStateWrapper>(jsonData);
            // Only the state field is restored; SetActive is not called and the piles are not
            // touched.
            CurrentState = stateWrapper.CurrentState;
        }
        
        public void Register()
        {
            // Without a save event the deck is not registered for saving; the missing reference is
            // only logged.
            if (_saveEvent != null)
            {
                _saveEvent.RegisterListener(this);
            }
            else
            {
                Debug.Log($"Event {name} has not set SaveEvent");
            }
        }

        public void Unregister()
        {
            if (_saveEvent != null)
            {
                _saveEvent.UnregisterListener(this);
            }
        }

        public string ID => Guid;

        public void ResetData()
        {
            // The state is set directly, without SetActive, and the active, discarded and junked
            // piles are emptied.
            CurrentState = DeckState.DEACTIVATED;
            _activeEvents.Clear();
            _discardedEvents.Clear();
            _junkedEvents.Clear();
        }

        public override string GuidPrefix => DECK_GUID_PREFIX;
    }
}
