/*
 * Shows which Starlog day is being browsed and moves between days with forward and backward
 * buttons. Each press records the old day and steps DayToDisplay by one. It then asks
 * ReportPanelController to show the new page, passing the old one as well, rewrites the day label
 * and re-evaluates both buttons. The buttons are usable only while the knob state is REPORT and
 * the displayed day lies within 1..CurrentDay. SetKnobState does not refresh the buttons itself,
 * so RefreshInteractable has to follow a state change.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RG.Lanterix.Survival
{
    public class DayInfoController : MonoBehaviour, IRefreshInteractable
    {
        [SerializeField]
        [Header("Data")]
        [Tooltip("Reference to Survival Data scriptable object.")]
        private SurvivalData _survivalData;
        
        [SerializeField]
        [Tooltip("I2Loc term with \"DAY\" text translation.")]
        private LocalizedString _dayTextTerm;
        
        [SerializeField]
        [Header("Scene references")]
        [Tooltip("TextMeshPro reference for object that will display DAY text.")]
        private TextMeshProUGUI _dayText;
        
        [SerializeField]
        [Tooltip("Button reference for object that will change Starlog day view to next one.")]
        private Button _dayForwardButton;
        
        [SerializeField]
        [Tooltip("Button reference for object that will change Starlog day view to previous one.")]
        private Button _dayBackwardButton;
        
        [SerializeField]
        [Tooltip("ReportPanelController reference for object that is used for displaying Starlog events content.")]
        private ReportPanelController _reportPanelController;

        public int DayToDisplay
        {
            get => _dayToDisplay;
            private set => _dayToDisplay = value;
        }

        private EStarlogPanelType _knobState;
        /// <summary>
        /// This start value is overwritten in Awake by the current day.
        /// </summary>
        private int _dayToDisplay = 1;
        /// <summary>
        /// Day shown before the last button press. It is handed to DisplayPage together with the
        /// new day.
        /// </summary>
        private int _previouslyDisplayedDay = 1;

        private void Awake()
        {
            // Starting on the current day leaves the forward button disabled once
            // RefreshInteractable runs.
            _dayToDisplay = _survivalData.CurrentDay;
            UpdateDayCounter();
            SetDayTextToCurrentDay();
        }

        public void OnDayForwardButtonPressed()
        {
            _previouslyDisplayedDay = DayToDisplay;
            DayToDisplay += 1;
            _reportPanelController.DisplayPage(DayToDisplay, _previouslyDisplayedDay);
            UpdateDayText();
            RefreshInteractable();

            // On reaching the current day, RefreshInteractable has just disabled the forward
            // button; selection is kept on that button anyway.
            if (DayToDisplay >= _survivalData.CurrentDay)
            {
                EventSystem.current.SetSelectedGameObject(_dayForwardButton.gameObject);
            }
        }

        public void OnDayBackwardButtonPressed()
        {
            _previouslyDisplayedDay = DayToDisplay;
            DayToDisplay -= 1;
            _reportPanelController.DisplayPage(DayToDisplay, _previouslyDisplayedDay);
            UpdateDayText();
            RefreshInteractable();
            
            // Mirrors the forward case: on day 1 the backward button is disabled but stays
            // selected.
            if (DayToDisplay <= 1)
            {
                EventSystem.current.SetSelectedGameObject(_dayBackwardButton.gameObject);
            }
        }
        
        private void UpdateDayText()
        {
            // string.Format puts DayToDisplay into the {0} of the translated term. For day 3, a
            // term reading "Day {0}" becomes "Day 3".
            _dayText.text = string.Format(_dayTextTerm, DayToDisplay);
        }

        public void SetDayTextToCurrentDay()
        {
            RefreshInteractable();
            UpdateDayText();
        }

        public void UpdateDayCounter()
        {
            DayToDisplay = _survivalData.CurrentDay;
        }

        public void SetKnobState(EStarlogPanelType state)
        {
            _knobState = state;
        }

        public void RefreshInteractable()
        {
            // Outside REPORT both buttons are disabled. At either edge a button is disabled
            // whatever the knob state is. Example: with CurrentDay 5, day 5 shown and the knob on
            // REPORT, forward is off and backward is on.
            bool canInteract = _knobState == EStarlogPanelType.REPORT;

            if (DayToDisplay >= _survivalData.CurrentDay)
            {
                _dayForwardButton.interactable = false;
            }
            else
            {
                _dayForwardButton.interactable = canInteract;
            }

            if (DayToDisplay <= 1)
            {
                _dayBackwardButton.interactable = false;
            }
            else
            {
                _dayBackwardButton.interactable = canInteract;
            }
            
        }
    }
}
