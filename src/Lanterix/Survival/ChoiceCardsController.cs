/*
 * Fills the event view's choice cards for each kind of event, tracks which card the player has
 * picked and reports the result. Each Set*Cards method assigns data to cards from the last index
 * downward (resources use fixed positions instead). It turns the remaining cards off, counts the
 * enabled ones and disables the accept button until a pick is made. SetCurrentChoice unlocks the
 * previous card, locks the new one, mirrors its sprite on the current-choice image and shows the
 * other hidden cards again. AcceptChoice then marks the daily event resolved and records the
 * picked card's index. ResetCardsController releases the held pick and clears the resolved flag,
 * so it belongs before a new event is set up.
 */
using RG.Lanterix.EventEditor;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Survival
{
    public class ChoiceCardsController : MonoBehaviour, IRefreshInteractable
    {
        /// <summary>
        /// Several methods index cards 0 to 3 directly, so the array needs at least four entries.
        /// </summary>
        [SerializeField]
        [Tooltip("References to all choice cards in Event View.")]
        private ChoiceCardController[] _choiceCards;
        [SerializeField]
        [Tooltip("Reference to image that will be used to display current choice.")]
        private Image _currentChoiceComputer;
        [SerializeField]
        [Tooltip("Reference to animator that is used to hide lever on scene.")]
        private Animator _leverPanelAnimator;
        [SerializeField]
        [Tooltip("Reference to animator that is used to hide lever on scene.")]
        private Animator _choiceCardAnimation;
        [SerializeField]
        [Tooltip("Reference to the accept button that will be used to confirm the choice.")]
        private Button _acceptButton;
        [SerializeField]
        [Tooltip("Reference to Survival Data ScriptableObject.")]
        private SurvivalData _data;
        /// <summary>
        /// When true, RefreshInteractable re-enables the accept button whenever a card is picked.
        /// </summary>
        [SerializeField]
        private bool _useGamepadButton = true;
        
        /// <summary>
        /// Zero means no card was offered, which AcceptChoice treats as an event that can be
        /// accepted without a pick.
        /// </summary>
        private int _currentAmountOfEnabledCards;
        /// <summary>
        /// The picked card's index in _choiceCards, passed on by AcceptChoice. It depends on which
        /// slot each Set*Cards method used, not on argument order.
        /// </summary>
        private int _currentChoiceNumber;
        
        /// <summary>
        /// Null until SetCurrentChoice receives a card; SetAllCardsDisabled sets it back to null.
        /// </summary>
        private ChoiceCardController _currentChoice;

        public void SetSpriteCards(BaseActionCondition choice1, BaseActionCondition choice2, BaseActionCondition choice3, BaseActionCondition choice4)
        {
            // With no conditions at all, the event falls back to having no cards, which
            // AcceptChoice accepts without a pick.
            if (!choice1 && !choice2 && !choice3 && !choice4)
            {
                Debug.LogWarning("You're not setting any sprite choice in Choose Sprite type event. Fallbacks to no choice event");
                SetAllCardsDisabled();
                return;
            }

            _currentAmountOfEnabledCards = 0;
            // Fills from the last card down, taking the first non-empty argument first. With
            // choice1 and choice3 on four cards, card 3 gets choice1, card 2 gets choice3, cards 1
            // and 0 are disabled, and the count is 2.
            for (int i = _choiceCards.Length - 1; i >= 0; i--)
            {
                if (choice1)
                {
                    _choiceCards[i].SetCurrentChoiceType(choice1);
                    _currentAmountOfEnabledCards++;
                    // Clearing the argument makes the next loop pass move on to the next one.
                    choice1 = null;
                    continue;
                }
                if (choice2)
                {
                    _choiceCards[i].SetCurrentChoiceType(choice2);
                    _currentAmountOfEnabledCards++;
                    choice2 = null;
                    continue;
                }
                if (choice3)
                {
                    _choiceCards[i].SetCurrentChoiceType(choice3);
                    _currentAmountOfEnabledCards++;
                    choice3 = null;
                    continue;
                }
                if (choice4)
                {
                    _choiceCards[i].SetCurrentChoiceType(choice4);
                    _currentAmountOfEnabledCards++;
                    choice4 = null;
                    continue;
                }
                _choiceCards[i].DisableCard();
            }

            if (_acceptButton != null) _acceptButton.interactable = false;
        }
        
        public void SetYesNoCards(Sprite yesIcon, Sprite noIcon)
        {
            // Fixed layout: the first two cards are off, card 2 is YES and card 3 is NO, so a YES
            // pick is recorded as index 2.
            _choiceCards[0].DisableCard();
            _choiceCards[1].DisableCard();
            _choiceCards[2].SetCurrentChoiceType(EPlayerChoice.YES, yesIcon);
            _choiceCards[3].SetCurrentChoiceType(EPlayerChoice.NO, noIcon);
            _currentAmountOfEnabledCards = 2;
            
            if (_acceptButton != null) _acceptButton.interactable = false;
        }
        
        public void SetCharacterCards(Character character, CharacterAttribute attribute1, CharacterAttribute attribute2 = null, CharacterAttribute attribute3 = null, CharacterAttribute attribute4 = null)
        {
            if (!attribute1 && !attribute2 && !attribute3 && !attribute4)
            {
                Debug.LogWarning("You're not setting any character in Choose Character type event. Fallbacks to no character event");
                SetAllCardsDisabled();
                return;
            }

            _currentAmountOfEnabledCards = 0;
            // Checks the arguments in reverse, so the highest-numbered attribute takes the highest
            // card. With attribute1 and attribute2, card 3 gets attribute2 and card 2 gets
            // attribute1. Every card gets the same character, and a null character gives team
            // icons.
            for (int i = _choiceCards.Length - 1; i >= 0; i--)
            {
                if (attribute4)
                {
                    _choiceCards[i].SetCurrentChoiceType(attribute4, character);
                    _currentAmountOfEnabledCards++;
                    attribute4 = null;
                    continue;
                }
                if (attribute3)
                {
                    _choiceCards[i].SetCurrentChoiceType(attribute3, character);
                    _currentAmountOfEnabledCards++;
                    attribute3 = null;
                    continue;
                }
                if (attribute2)
                {
                    _choiceCards[i].SetCurrentChoiceType(attribute2, character);
                    _currentAmountOfEnabledCards++;
                    attribute2 = null;
                    continue;
                }
                if (attribute1)
                {
                    _choiceCards[i].SetCurrentChoiceType(attribute1, character);
                    _currentAmountOfEnabledCards++;
                    attribute1 = null;
                    continue;
                }
                _choiceCards[i].DisableCard();
            }
            
            if (_acceptButton != null) _acceptButton.interactable = false;
        }

        public void SetItemCards(IItem item1, IItem item2 = null, IItem item3 = null, IItem item4 = null, bool useCardAsNoChoice = true)
        {
            if (!item1 && !item2 && !item3 && !item4)
            {
                Debug.LogWarning("You're not setting any item in Choose Item type event. Fallbacks to no choice event");
                SetAllCardsDisabled();
                return;
            }
            
            // The last card becomes a NO_CHOICE card only when the fourth item is missing and the
            // flag allows it.
            if (item4 == null && useCardAsNoChoice)
            {
                _choiceCards[3].SetCurrentChoiceType(EPlayerChoice.NO_CHOICE, LanterixEventManager.NoChoiceIcon);
                _currentAmountOfEnabledCards = 1;
            }

            // The start index is lowered by the enabled count so a placed no-choice card is not
            // overwritten. With item1 and item2 on four cards, card 3 is no-choice, card 2 gets
            // item2, card 1 gets item1, card 0 is disabled, and the count is 3.
            for (int i = _choiceCards.Length - 1 - _currentAmountOfEnabledCards; i >= 0; i--)
            {
                if (item4)
                {
                    _choiceCards[i].SetCurrentChoiceType(item4);
                    _currentAmountOfEnabledCards++;
                    item4 = null;
                    continue;
                }
                if (item3)
                {
                    _choiceCards[i].SetCurrentChoiceType(item3);
                    _currentAmountOfEnabledCards++;
                    item3 = null;
                    continue;
                }
                if (item2)
                {
                    _choiceCards[i].SetCurrentChoiceType(item2);
                    _currentAmountOfEnabledCards++;
                    item2 = null;
                    continue;
                }
                if (item1)
                {
                    _choiceCards[i].SetCurrentChoiceType(item1);
                    _currentAmountOfEnabledCards++;
                    item1 = null;
                    continue;
                }
                _choiceCards[i].DisableCard();
            }
            if (_acceptButton != null) _acceptButton.interactable = false;
        }
        
        public void SetResourceCards(bool useResource, GameResource resource1, GameResource resource2 = null, GameResource resource3 = null, bool useCardAsNoChoice = true)
        {
            // Resources map to cards by position, resource1 to card 0, rather than filling from
            // the top.
            GameResource[] resources = new GameResource[] { resource1, resource2, resource3 };

            if (resource1 == null && resource2 == null && resource3 == null)
            {
                Debug.LogWarning("You're not setting any resource in Choose Resource type event. Fallbacks to no choice event");
                SetAllCardsDisabled();
                return;
            }

            // With four cards, the loop starts at index 3, or at 2 when card 3 holds the no-choice
            // option.
            int amountOfCardsToLoop = _choiceCards.Length - 1;
            if (useCardAsNoChoice)
            {
                _choiceCards[3].SetCurrentChoiceType(EPlayerChoice.NO_CHOICE, LanterixEventManager.NoChoiceIcon);
                _currentAmountOfEnabledCards = 1;
                amountOfCardsToLoop--;
            }
            
            for (int i = amountOfCardsToLoop; i >= 0; i--)
            {
                // Slots beyond the three arguments, null arguments and entries without a Resource
                // definition are disabled. With resource1, resource3 and the no-choice card, card
                // 0 gets resource1, card 1 is disabled, card 2 gets resource3, card 3 is
                // no-choice, and the count is 3.
                if (i < resources.Length && resources[i] != null && resources[i].Resource != null)
                {
                    _choiceCards[i].SetCurrentChoiceType(resources[i], useResource);
                    _currentAmountOfEnabledCards++;
                    continue;
                }
                _choiceCards[i].DisableCard();
            }
            if (_acceptButton != null) _acceptButton.interactable = false;
        }
        
        public void SetCharacterCards(Character character1, Character character2 = null, Character character3 = null, Character character4 = null)
        {
            if (!character1 && !character2 && !character3 && !character4)
            {
                Debug.LogWarning("You're not setting any character in Choose Character type event. Fallbacks to no character event");
                SetAllCardsDisabled();
                return;
            }

            _currentAmountOfEnabledCards = 0;
            // Same reverse order as the attribute overload: the last given character takes the
            // highest card.
            for (int i = _choiceCards.Length - 1; i >= 0; i--)
            {
                if (character4)
                {
                    _choiceCards[i].SetCurrentChoiceType(character4);
                    _currentAmountOfEnabledCards++;
                    character4 = null;
                    continue;
                }
                if (character3)
                {
                    _choiceCards[i].SetCurrentChoiceType(character3);
                    _currentAmountOfEnabledCards++;
                    character3 = null;
                    continue;
                }
                if (character2)
                {
                    _choiceCards[i].SetCurrentChoiceType(character2);
                    _currentAmountOfEnabledCards++;
                    character2 = null;
                    continue;
                }
                if (character1)
                {
                    _choiceCards[i].SetCurrentChoiceType(character1);
                    _currentAmountOfEnabledCards++;
                    character1 = null;
                    continue;
                }
                _choiceCards[i].DisableCard();
            }
            
            if (_acceptButton != null) _acceptButton.interactable = false;
        }

        /// <summary>
        /// Before dropping the held card, releases its character or item lock and deselects its
        /// action condition.
        /// </summary>
        public void SetAllCardsDisabled()
        {
            if (_currentChoice != null)
            {
                if (_currentChoice.Character != null)
                {
                    _currentChoice.Character.Unlock();
                }

                if (_currentChoice.Item != null)
                {
                    _currentChoice.Item.Unlock();
                }

                if (_currentChoice.ActionCondition != null)
                {
                    _currentChoice.ActionCondition.OnDeselect();
                }
                
                _currentChoice = null;                
            }
            
            _currentAmountOfEnabledCards = 0;
            
            // With no cards, the event still has to be confirmed, so the accept button is switched
            // on rather than left off.
            if (_acceptButton != null) _acceptButton.interactable = true;
            
            for (int i = 0; i < _choiceCards.Length; i++)
            {
                _choiceCards[i].DisableCard();
            }
        }

        /// <summary>
        /// Picking the same card again is ignored, so its lock is not released and taken again.
        /// </summary>
        public void SetCurrentChoice(ChoiceCardController choiceCard)
        {
            if (_currentChoice == choiceCard)
            {
                return;
            }
            
            if (_acceptButton != null) _acceptButton.interactable = true;

            if (_currentChoice != null)
            {
                // Unlock also refreshes that card. It runs while _currentChoice still points at
                // the old card, before the new card is locked.
                _currentChoice.Unlock();
            }
            
            if (choiceCard != null)
            {
                // The picked card animates out, and its image appears on the current-choice
                // display instead.
                choiceCard.Hide(true);
            }
            
            if (_currentChoiceComputer != null)
            {
                _currentChoiceComputer.enabled = true;
                if (choiceCard != null)
                {
                    _currentChoiceComputer.sprite = choiceCard.GetCurrentImage();
                }
            }
            
            // Assigned before Lock so the new card's claim comes after the old card's release. A
            // resource freed by the old card can then be claimed by the new one.
            _currentChoice = choiceCard;

            if (_currentChoice != null)
            {
                _currentChoice.Lock();
            }
            if (_choiceCardAnimation)
            {
                _choiceCardAnimation.SetTrigger("Spin");
            }
            // Only enabled cards are considered. The picked card supplies its index, and other
            // hidden cards, such as the previous pick, animate back in. A null choiceCard leaves
            // _currentChoiceNumber unchanged.
            for (int i = 0; i < _choiceCards.Length; i++)
            {
                if (_choiceCards[i].Enabled == false)
                {
                    continue;
                }
                
                if (choiceCard == _choiceCards[i])
                {
                    _currentChoiceNumber = i;
                }
                else if (choiceCard != _choiceCards[i] && (_choiceCards[i].Visible == false))
                {
                    _choiceCards[i].Show(true);
                }
            }
        }

        /// <summary>
        /// Returns false only when cards were offered but none is picked, and then changes nothing.
        /// Otherwise it marks the day's event resolved and opens the lever panel.
        /// </summary>
        public bool AcceptChoice()
        {
            if (_currentChoice == null && _currentAmountOfEnabledCards != 0)
            {
                return false;
            }
            
            _data.DailyEventResolved = true;
            
            if (_leverPanelAnimator != null)
            {
                _leverPanelAnimator.SetBool("Open", true);
            }
            
            // An event with no cards has no index to record, so it ends here.
            if (_currentChoice == null && _currentAmountOfEnabledCards == 0)
            {
                return true;
            }
            
            // For example, after SetYesNoCards, picking NO records 3.
            LanterixEventManager.SetDaysChoiceForStarlog(_currentChoiceNumber);
            
            return true;
        }
        
        public ChoiceCardController GetPlayerChoice()
        {
            return _currentChoice;
        }
        
        /// <summary>
        /// Leaves the current-choice image empty and the day's event unresolved, ready for the next
        /// event's cards.
        /// </summary>
        public void ResetCardsController()
        {
            SetAllCardsDisabled();

            if (_currentChoiceComputer != null)
            {
                _currentChoiceComputer.enabled = false;
                _currentChoiceComputer.sprite = null;
            }
            
            _data.DailyEventResolved = false;
        }

        /// <summary>
        /// Inactive cards are the ones DisableCard turned off and have no data to check, so only
        /// active cards are refreshed.
        /// </summary>
        public void RefreshCardsController()
        {
            for (int i = 0; i < _choiceCards.Length; i++)
            {
                if (_choiceCards[i].gameObject.activeSelf == false)
                {
                    continue;
                }
                
                _choiceCards[i].RefreshCard();
            }
        }

        /// <summary>
        /// Does the same pass as RefreshCardsController, then turns the accept button back on when
        /// a card is held and _useGamepadButton is set.
        /// </summary>
        public void RefreshInteractable()
        {
            for (int i = 0; i < _choiceCards.Length; i++)
            {
                if (_choiceCards[i].gameObject.activeSelf == false)
                {
                    continue;
                }
                
                _choiceCards[i].RefreshCard();
            }
            
            // Make sure we can always confirm a card
            if (_currentChoice != null && _useGamepadButton)
            {
                if (_acceptButton != null)
                {
                    _acceptButton.interactable = true;
                }
            }
        }
    }
}
