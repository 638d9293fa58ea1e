/*
 * Deck that switches itself on and off from a character's statuses. RefreshDeckState activates it
 * when the character holds every activate status and none of the deactivate statuses, the deck is
 * not on hold, and the captain/crewmate flag fits the character's role. Failing the status or hold
 * test deactivates an active deck. Its save data adds the hold flag to the deck state.
 */
using RG.Lanterix.EventEditor;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    [CreateAssetMenu(fileName = "New Planet Deck", menuName = "60 Lanterix!/Event Editor/Decks/Character Deck")]
    public class CharacterDeck : Deck
    {
        [SerializeField, Tooltip("Character that this deck will be checking for statuses.")] 
        private Character _character;

        [SerializeField, Tooltip("Statuses that will activate this deck when characters gets all of them and none of the deactivate statuses")]
        private CharacterStatus[] _activateStatuses;

        [SerializeField, Tooltip("Any of this statuses will deactivate this deck.")] 
        private CharacterStatus[] _deactivateStatuses;

        [SerializeField] 
        private bool _isOnHold;
        
        [SerializeField, Tooltip("Should this deck be activated for captain.")] 
        private bool _useForCaptain = true;

        [SerializeField, Tooltip("Should this deck be activated for crewmate.")] 
        private bool _useForCrewmate = true;

        public void RefreshDeckState()
        {
            // Example: with activate statuses {A, B} and deactivate {C}, a character holding only
            // A and B activates the deck, and gaining C deactivates it.
            if (HasAllNeededStatuses() && !HasAnyPreventingStatus() && !_isOnHold)
            {
                if (CurrentState == DeckState.DEACTIVATED)
                {
                    // The role flags only gate activation: an already active deck is not turned
                    // off when its role flag no longer fits.
                    if ((_character.RuntimeData.IsCaptain && _useForCaptain) || (!_character.RuntimeData.IsCaptain && _useForCrewmate))
                    {
                        SetActive(true);
                    }
                }
            }
            else
            {
                if (CurrentState == DeckState.ACTIVATED)
                {
                    SetActive(false);
                }
            }
        }
        
        private bool HasAllNeededStatuses()
        {
            for (int i = 0; i < _activateStatuses.Length; i++)
            {
                // Null entries are skipped, so an empty or all-null activate list counts as
                // satisfied.
                if (_activateStatuses[i] != null)
                {
                    if (!_character.RuntimeData.HasStatus(_activateStatuses[i].Id))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private bool HasAnyPreventingStatus()
        {
            for (int i = 0; i < _deactivateStatuses.Length; i++)
            {
                // Null entries are skipped; an empty list never prevents activation.
                if (_deactivateStatuses[i] != null)
                {
                    if (_character.RuntimeData.HasStatus(_deactivateStatuses[i].Id))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public CharacterParameter GetCharacterParameter()
        {
            // A new parameter is built on each call, always named "StatusCharacter" and pointing
            // at this deck's character.
            return new CharacterParameter{Character = _character, Name = "StatusCharacter"};
        }

        public void SetDeckOnHold(bool onHold)
        {
            // This only stores the flag; the deck state changes on the next RefreshDeckState call.
            _isOnHold = onHold;
        }

        public bool IsDeckOnHold()
        {
            return _isOnHold;
        }
        
        public override string Serialize()
        {
            CharacterDeckCurrentStateWrapper stateWrapper = new CharacterDeckCurrentStateWrapper()
            {
                CurrentState = CurrentState,
                IsOnHold = _isOnHold
            };
            return JsonUtility.ToJson(stateWrapper);
        }

        public override void Deserialize(string jsonData)
        {
            CharacterDeckCurrentStateWrapper stateWrapper = JsonUtility.FromJson<CharacterDeckCurrentStateWrapper>(jsonData);
            // The state is set directly without SetActive, so this call builds no piles and does
            // not register the deck with EventManager.
            CurrentState = stateWrapper.CurrentState;
            _isOnHold = stateWrapper.IsOnHold;
        }
    }
}
