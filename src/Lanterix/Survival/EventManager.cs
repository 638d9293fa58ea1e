/*
 * Abstract scene component that offers event services through static members backed by one shared
 * instance in a static field. It registers and unregisters decks in the active-decks listener list
 * and tracks a single planet deck in the expedition runtime data. It forwards survival-event
 * updates to the decks and hands out the runtime event, running it first when it is READY.
 * Subclasses supply the player-choice controller and the goal-update display that the static
 * helpers call.
 */
using System.Collections.Generic;
using System.Security.Policy;
using I2.Loc;
using NodeEditorFramework;
using RG.Lanterix.EventEditor;
using RG.Lanterix.GoalEditor;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    public abstract class EventManager : MonoBehaviour
    {
        #region SERIALIZED_FIELDS
        
        [SerializeField, Header("Data")]
        [Tooltip("Reference to listener list that holds active decks.")]
        protected ActiveDecksListenerList _listenerList;

        [SerializeField]
        [Tooltip("Reference to End Of Day Listener List")]
        protected EndOfDayListenerList _endOfDayListenerList;
        
        [SerializeField]
        [Tooltip("Reference to survival data scriptable object.")]
        protected SurvivalData _survivalData;
        
        [SerializeField]
        [Tooltip("Reference to expedition data scriptable object.")]
        protected ExpeditionData _expeditionData;
        
        [SerializeField]
        protected LanterixEvent _runtimeEvent;
        #endregion

        #region STATIC_DATA

        /// <summary>
        /// The static deck, tag and display helpers dereference this without a null check, so it
        /// has to be set before they are called.
        /// </summary>
        protected static EventManager eventManager;

        #endregion
        
        #region PROPERTIES

        /// <summary>
        /// Reading this property has a side effect: a READY event is run once before it is
        /// returned. The caller receives it in whatever phase that Run left it.
        /// </summary>
        public LanterixEvent RuntimeEvent
        {
            get
            {
                if (_runtimeEvent.CurrentPhase == ELanterixEventPhase.READY)
                {
                    _runtimeEvent.Run();
                }

                return _runtimeEvent;
            }
        }

        public static List<Deck> ActiveDecks => eventManager._listenerList.ActiveDecks;
        public static EventTagList EventTagList => eventManager._listenerList.EventTagList;
        public static EventManager Instance
        {
            get { return eventManager; }
        }

        #endregion

        #region PUBLIC_METHODS

        /// <summary>
        /// Register new deck in active list.
        /// </summary>
        /// <param name="deck"></param>
        public static void RegisterDeckInListenerList(Deck deck)
        {
            // Only one planet deck is tracked: the first one registered is stored, and a second
            // one only logs a warning. Every deck, planet or not, is still added to the listener
            // list.
            if (deck is PlanetDeck)
            {
                if (eventManager._expeditionData.RuntimeData.CurrentPlanetDeck == null)
                {
                    eventManager._expeditionData.RuntimeData.CurrentPlanetDeck = deck as PlanetDeck;
                }
                else
                {
                    Debug.LogWarning("We're already on the planet. We can't land on another one.");
                }
            }
            
            eventManager._listenerList.RegisterDeckInListenerList(deck);
        }

        /// <summary>
        /// Unregister deck from active list.
        /// </summary>
        /// <param name="deck"></param>
        public static void UnregisterDeckFromListenerList(Deck deck)
        {
            if (deck is PlanetDeck)
            {
                // The stored planet deck is cleared only when it is this same deck. In every case
                // the deck is then removed from the listener list.
                if (eventManager._expeditionData.RuntimeData.CurrentPlanetDeck != null)
                {
                    if (eventManager._expeditionData.RuntimeData.CurrentPlanetDeck == deck)
                    {
                        eventManager._expeditionData.RuntimeData.CurrentPlanetDeck = null;
                    }
                    else
                    {
                        Debug.LogWarning("We're trying to remove other planet deck than the planet we're on right now. This is not expected behaviour and should be debugged.");

                    }
                }
                else
                {
                    Debug.LogWarning("We're already on the planet. We can't land on another one.");
                }
            }
            
            eventManager._listenerList.UnregisterDeckListenerList(deck);
        }

        /// <summary>
        /// Update specific survifal event in active decks.
        /// </summary>
        /// <param name="survivalEvent"></param>
        public static void UpdateEventInDecks(SurvivalEvent survivalEvent)
        {
            eventManager._listenerList.UpdateEventInDecks(survivalEvent);
        }
        #endregion

        #region PROTECTED_METHODS
        
        protected abstract ChoiceCardController GetChoice();
        protected abstract void ShowGoalsUpdate(LocalizedString term, LocalizedString goalName);
        #endregion

        #region UTILITY_METHODS

        /// <summary>
        /// Resolves the event phase for a canvas. An event gives its own phase. A node function
        /// gives the phase of its original canvas read as a LanterixEvent. A goal always counts as
        /// REPORT. Any other canvas type throws.
        /// </summary>
        private static ELanterixEventPhase GetCanvasPhase(
            NodeCanvas parentCanvas)
        {
            ELanterixEventPhase phase;

            if (parentCanvas is LanterixEvent)
            {
                phase = ((LanterixEvent) parentCanvas).CurrentPhase;
            } else if (parentCanvas is NodeFunction)
            {
                LanterixEvent lanterixEvent = ((NodeFunction) parentCanvas).GetOriginalCanvasAs<LanterixEvent>();
                phase = lanterixEvent.CurrentPhase;
            }
            else if (parentCanvas is Goal)
            {
                return ELanterixEventPhase.REPORT;
            }
            else
            {
                throw new UnityException("This canvas type can only be executed from canvases that derive from LanterixEvent or NodeFunctions");
            }

            return phase;
        }

        /// <summary>
        /// Forwards to the instance's ShowGoalsUpdate override.
        /// </summary>
        public static void DisplayGoalsUpdate(LocalizedString text, 
            LocalizedString goalName)
        {
            eventManager.ShowGoalsUpdate(text, goalName);
        }

        /// <summary>
        /// Forwards to the instance's GetChoice override.
        /// </summary>
        public static ChoiceCardController GetPlayerChoice()
        {
            return eventManager.GetChoice();
        }
        #endregion
    }
}
