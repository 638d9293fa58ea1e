/*
 * Controls the end-of-day window. OnShow reads the survival, expedition and crafting data to
 * decide which summary papers appear, refreshes every rationing bar, and lets the day end only
 * once the daily event is resolved. Pressing the end-day button locks input and waits before
 * hiding the window and handing control to EndOfDayManager.
 */
using System.Collections.Generic;
using RG.Lanterix.Common;
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Survival
{
    public class EndOfDayView : WindowView, IRefreshInteractable
    {
        public SurvivalData Data;
        public Button EndDayButton;
        public Button CloseEndDayPanelButton;
        public EndOfDayManager Manager;
        public GameObject EndOfDayButtonGlass;
        public List<EndOfDayRationingBarView> RationingBars;

        [SerializeField] private GameObject _expeditionSummaryPaper;
        [SerializeField] private ExpeditionData _expeditionData;
        [SerializeField] private ExpeditionSummaryController _expeditionSummary;
        [SerializeField] private GameObject _craftingSummaryPaper;
        [SerializeField] private CraftingData _craftingData;
        [SerializeField] private CraftingSummaryController _craftingSummary;
        [SerializeField] private GameObject _choiceCardPaper;
        [SerializeField] private Image _choiceImage;
        [SerializeField] private ChoiceCardsController _choiceCardsController;
        [SerializeField] private RationingManager _rationingManager;

        [SerializeField, Tooltip("A delay between pulling the lever and ending the day, so that the lever return animation can play.")]
        private float _endOfDayButtonOffset = 2.0f;

        public RationingManager RationingManager
        {
            get { return _rationingManager; }
        }
        
        /// <summary>
        /// The day cannot end while the daily event is unresolved.
        /// </summary>
        public void RefreshInteractable()
        {
            EndDayButton.interactable = Data.DailyEventResolved;
        }

        public override void OnShow()
        {
            // While the event is unresolved the glass stays over the end-day button and no choice
            // card is shown.
            if (!Data.DailyEventResolved)
            {
                _choiceCardPaper.SetActive(false);
                EndOfDayButtonGlass.SetActive(true);
            }
            else
            {
                // The choice card appears only when a choice controller exists and it returns a
                // choice.
                if (_choiceCardsController != null && _choiceCardsController.GetPlayerChoice() != null)
                {    
                    _choiceImage.sprite = _choiceCardsController.GetPlayerChoice().GetCurrentImage();
                    _choiceCardPaper.SetActive(true);
                }
                else
                {
                    _choiceCardPaper.SetActive(false);
                }
                EndOfDayButtonGlass.SetActive(false);
            }

            RefreshInteractable();

            for (int i = 0; i < RationingBars.Count; i++)
            {
                RationingBars[i].RefreshRationingBar();
            }

            CloseEndDayPanelButton.interactable = true;

            if (_expeditionData.RuntimeData.IsPlanned || _expeditionData.RuntimeData.IsOngoing)
            {
                _expeditionSummaryPaper.SetActive(true);
            }
            else
            {
                _expeditionSummaryPaper.SetActive(false);
            }

            if (_expeditionData.RuntimeData.IsPlanned || _expeditionData.RuntimeData.IsOngoing)
            {
                _expeditionSummary.SetExpeditionCharacter(false);
                _expeditionSummary.SetExpeditionEquipment(false);
                _expeditionSummary.SetExpeditionDestination(false);
            }

            // ShouldReactivate is set by the reactivate toggle in DamagedCraftingPanelController,
            // so a checked toggle keeps the crafting paper visible even with nothing planned or
            // ongoing.
            if (_craftingData.RuntimeData.IsPlanned || _craftingData.RuntimeData.IsOngoing)
            {
                _craftingSummaryPaper.SetActive(true);
            }
            else
            {
                _craftingSummaryPaper.SetActive(_craftingData.RuntimeData.ShouldReactivate);
            }

            // A planned or ongoing crafting job shows its regular content. Otherwise a pending
            // reactivation shows activation content instead.
            if (_craftingData.RuntimeData.IsPlanned || _craftingData.RuntimeData.IsOngoing)
            {
                _craftingSummary.SetContent(false);
            }
            else if (_craftingData.RuntimeData.ShouldReactivate)
            {
                _craftingSummary.SetActivationContent();
            }
        }

        /// <summary>
        /// Both buttons are disabled and click-away is blocked so the day cannot be ended twice or
        /// the window closed during the delay.
        /// </summary>
        public void OnEndDayButtonPressed()
        {
            EndDayButton.interactable = false;
            CloseEndDayPanelButton.interactable = false;
            GameManager.Instance.RaycastCatcher.SetClickawayBlocked(true);
            // Invoke finds the method by its name string, so renaming EndDayOffSet without
            // changing this string stops the day from ending.
            Invoke("EndDayOffSet", _endOfDayButtonOffset);
        }

        /// <summary>
        /// Runs after _endOfDayButtonOffset seconds, 2 by default. The window is hidden before
        /// EndOfDayManager.EndOfDay runs.
        /// </summary>
        public void EndDayOffSet()
        {
            Hide(false);
            Manager.EndOfDay();
        }
    
        public void OnCloseWindowButtonPressed()
        {
            Hide(true);
        }
    }
}
