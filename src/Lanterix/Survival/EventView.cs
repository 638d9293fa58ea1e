/*
 * Runs the event window: it holds the event's content objects, passes each kind of choice setup to
 * ChoiceCardsController and switches the indicator lights between an open and a resolved event.
 * PrepareEventView clears the previous event and must come before AddContent and SetChoiceContent
 * for the next one. Every way of closing the window goes through HideWindow, which shows the
 * resolved state only when the choice is accepted.
 */
using System.Collections.Generic;
using RG.Lanterix.EventEditor;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Survival
{
    public class EventView : WindowView
    {
        [SerializeField]
        [Tooltip("Controller of choice cards.")]
        private ChoiceCardsController _choiceCardsController;
        [SerializeField]
        [Tooltip("Transform in which all event content will be held.")]
        private Transform _contentHolder;

        [SerializeField]
        private Slider _scrollSlider;
        [SerializeField] private GameObject RedLightEndOfDay;
        [SerializeField] private GameObject YellowLightOfEndDay;
        [SerializeField] private GameObject _yellowLightEvent;
        [SerializeField] private GameObject _greenLightEvent;
        [SerializeField] private GameObject _eventPaper;

        /// <summary>
        /// Kept so PrepareEventView can destroy these objects before the next event.
        /// </summary>
        private List<EventContent> _currentContent = new List<EventContent>();

        /// <summary>
        /// Holds the card component itself, not a copy of its values, so its data changes once that
        /// card is filled for another event.
        /// </summary>
        private ChoiceCardController _yesterdayPlayerChoice;

        public void OnAcceptButtonPressed()
        {
            HideWindow();
        }

        private void HideWindow()
        {
            // Accept, close and click-away all end up here. If a pick is still missing, the window
            // hides anyway and the lights stay in the open-event state.
            if (_choiceCardsController.AcceptChoice())
            {
                YellowLightOfEndDay.SetActive(true);
                RedLightEndOfDay.SetActive(false);
                
                _greenLightEvent.SetActive(true);
                _yellowLightEvent.SetActive(false);
                // The paper appears only when a card was actually picked, not for an event with no
                // cards.
                if (_choiceCardsController.GetPlayerChoice() != null)
                {
                    _eventPaper.SetActive(true);
                }
            }

            Hide(true);
            _scrollSlider.value = 0;
        }

        public void OnCloseWindowButtonPressed()
        {
            HideWindow();
        }

        protected override void OnClickAway()
        {
            HideWindow();
        }

        public void SetPlayerChoice() => _yesterdayPlayerChoice = _choiceCardsController.GetPlayerChoice();

        /// <summary>
        /// Resets the slider and cards, destroys the previous content and puts the lights back in
        /// the open-event state.
        /// </summary>
        public void PrepareEventView()
        {
            _scrollSlider.value = 0;
            _choiceCardsController.ResetCardsController();
            
            foreach (var content in _currentContent)
            {
                Destroy(content.gameObject);
            }
            _currentContent.Clear();

            YellowLightOfEndDay.SetActive(false);
            RedLightEndOfDay.SetActive(true);
            
            _greenLightEvent.SetActive(false);
            _yellowLightEvent.SetActive(true);
            _eventPaper.SetActive(false);
        }

        public void AddContent(EventContent content)
        {
            content.SetParent(_contentHolder);
            _currentContent.Add(content);
        }

        /// <summary>
        /// Returns the card saved by the last SetPlayerChoice call, not the controller's live pick.
        /// </summary>
        public ChoiceCardController GetPlayerChoice() => _yesterdayPlayerChoice;
        
        public void SetChoiceContent()
        {
            _choiceCardsController.SetYesNoCards(LanterixEventManager.YesIcon, LanterixEventManager.NoIcon);
        }

        public void SetChoiceContent(Character character, CharacterAttribute attribute1, CharacterAttribute attribute2 = null, CharacterAttribute attribute3 = null, CharacterAttribute attribute4 = null)
        {
            _choiceCardsController.SetCharacterCards(character, attribute1, attribute2, attribute3, attribute4);
        }
        
        public void SetChoiceContent(BaseActionCondition choice1, BaseActionCondition choice2, BaseActionCondition choice3, BaseActionCondition choice4)
        {
            _choiceCardsController.SetSpriteCards(choice1, choice2, choice3, choice4);
        }
        
        /// <summary>
        /// Neither this overload nor the item one passes useCardAsNoChoice, so both keep the
        /// default no-choice card.
        /// </summary>
        public void SetChoiceContent(bool useResource, GameResource resource1, GameResource resource2 = null, GameResource resource3 = null)
        {
            _choiceCardsController.SetResourceCards(useResource, resource1, resource2, resource3);
        }
        
        public void SetChoiceContent(IItem item1, IItem item2 = null, IItem item3 = null, IItem item4 = null)
        {
            _choiceCardsController.SetItemCards(item1, item2, item3, item4);
        }

        public void SetChoiceContent(Character character1, Character character2 = null, Character character3 = null, Character character4 = null)
        {
            _choiceCardsController.SetCharacterCards(character1, character2, character3, character4);
        }

        /// <summary>
        /// Refreshes every active card on each show, so its interactable state matches the current
        /// state of whatever it would lock.
        /// </summary>
        public override void OnShow()
        {
            _choiceCardsController.RefreshCardsController();
        }
    }

}
