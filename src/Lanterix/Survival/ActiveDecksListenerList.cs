/*
 * Keeps the set of currently active decks, lets each one be tag-filtered when it joins, and
 * forwards survival event state changes to all of them. It registers itself with a save event on
 * enable and saves the set as a JSON list of deck IDs. Deserialize turns those IDs back into deck
 * assets through the same save event. Decks join and leave through RegisterDeckInListenerList and
 * UnregisterDeckListenerList.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using RG.Core.SaveSystem;
using RG.Lanterix.EventEditor;
using RG.Core.Base;

namespace RG.Lanterix.Survival
{
    [CreateAssetMenu(menuName = "60 Lanterix!/Listener Lists/Active Decks Listener List", fileName = "New Active Decks Listener List")]
    public class ActiveDecksListenerList : RGScriptableObject, ISaveable
    {
        [SerializeField] private SaveEvent _saveEvent;
        [SerializeField] private List<Deck> _activeDecks;

        private const string SAVE_ID = "special_deck_listeners";

        [SerializeField] private EventTagList _eventTagList;
        public List<Deck> ActiveDecks => _activeDecks;
        public EventTagList EventTagList => _eventTagList;
        private void OnEnable()
        {
            Register();
        }

        private void OnDestroy()
        {
            // The list is emptied before unregistering, so the destroyed asset holds no deck
            // references.
            _activeDecks = new List<Deck>();
            Unregister();
        }

        public void RegisterDeckInListenerList(Deck deck)
        {
            // A deck already in the list is neither added again nor recalculated, so repeated
            // activation has no further effect.
            if (!_activeDecks.Contains(deck))
            {
                // With no tags the deck keeps the piles it built itself; otherwise any event
                // carrying a listed tag is moved out of its drawable piles.
                if (_eventTagList.EventTags.Count > 0)
                {
                    deck.Recalculate(_eventTagList.EventTags);
                }

                _activeDecks.Add(deck);
            }
        }

        public void UnregisterDeckListenerList(Deck deck)
        {
            _activeDecks.Remove(deck);
        }

        public void UpdateEventInDecks(SurvivalEvent survivalEvent)
        {
            for (int i = 0; i < _activeDecks.Count; i++)
            {
                // Each deck ignores events it does not contain, so the event can be passed to
                // every deck.
                _activeDecks[i].UpdateEventInArraysBasingOnItsState(survivalEvent);
            }
        }

        public bool HasBeenLoadedFromSave { get; set; }
        public string Serialize()
        {
            StringListWrapper stringListWrapper = new StringListWrapper();
            stringListWrapper.List = new List<string>();
            for (int i = 0; i < _activeDecks.Count; i++)
            {
                stringListWrapper.List.Add(_activeDecks[i].ID);
            }
            
            return JsonUtility.ToJson(stringListWrapper);
        }

        public void Deserialize(string jsonData)
        {
            StringListWrapper stringListWrapper = JsonUtility.FromJson<StringListWrapper>(jsonData);
            // IDs are appended to the current list without clearing it; the cast throws if an ID
            // resolves to a non-null object that is not a Deck.
            for (int i = 0; i < stringListWrapper.List.Count; i++)
            {
                _activeDecks.Add((Deck) _saveEvent.GetReferenceObjectByID(stringListWrapper.List[i]));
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

        public string ID => Guid;

        public void ResetData()
        {
            _activeDecks = new List<Deck>();
        }
    }
}
