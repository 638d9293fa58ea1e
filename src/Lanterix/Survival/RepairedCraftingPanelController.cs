/*
 * Drives the crafting panel once the system is repaired. Show picks one of three states: disabled
 * while a job is ongoing or the system is inactive, the decision toggles while no action is
 * picked, or the content panel for a picked action. Confirming marks the plan, locks the chosen
 * item for actions other than CRAFT or NONE, and shows the end-of-day crafting paper. Going back
 * or resetting unlocks the supplies and clears the picked item and system.
 */
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0649

namespace RG.Lanterix.Survival
{
    public class RepairedCraftingPanelController : MonoBehaviour, IRefreshInteractable
    {
        [SerializeField] private CraftingData _craftingData;
        [SerializeField] private CraftingTitlePanelController _craftingTitlePanelController;
        [SerializeField] private CraftingDecisionPanelController _craftingDecisionPanelController;
        [SerializeField] private CraftingContentPanelController _craftingContentPanelController;
        [SerializeField] private CraftingDisabledPanelController _craftingDisabledPanelController;
        [SerializeField] private CraftingSummaryAnimationController _craftingSummaryAnimationController;
        [SerializeField] private ResourcesDisplayController _resourcesDisplayController;
        [SerializeField] private Button _confirmButton;
        [SerializeField] private Button _closeButton;
        [SerializeField] private Button _backButton;
        [SerializeField] private CraftingView _craftingView;
        [SerializeField] private Slider _slider;

        [Tooltip("Crafting paper from EndOfDayView panel")]
        [SerializeField] private GameObject _craftingPaperEndOfDayView;

        public void Show()
        {
            _resourcesDisplayController.Show();

            // Only the disabled panel is shown, and confirm stays off.
            if (_craftingData.RuntimeData.IsOngoing || !_craftingData.RuntimeData.IsActive)
            {
                _craftingTitlePanelController.gameObject.SetActive(false);
                _craftingDecisionPanelController.gameObject.SetActive(false);
                _craftingContentPanelController.gameObject.SetActive(false);
                _craftingDisabledPanelController.gameObject.SetActive(true);
                _craftingDisabledPanelController.Show();
                SetConfirmButtonInteractable(false);
            }
            else
            {
                _craftingTitlePanelController.gameObject.SetActive(true);
                _craftingDisabledPanelController.gameObject.SetActive(false);

                _craftingTitlePanelController.Show();

                // With no action picked, the toggles are cleared and confirm stays off until a
                // choice is made.
                if (_craftingData.RuntimeData.PlannedCraftingActionData.PlannedCraftingAction == EPlannedCraftingAction.NONE)
                {
                    _craftingDecisionPanelController.SetAllTogglesOff(true);
                    SetConfirmButtonInteractable(false);
                    _craftingDecisionPanelController.Show();
                    _craftingDecisionPanelController.gameObject.SetActive(true);
                    _craftingContentPanelController.gameObject.SetActive(false);
                }
                else
                {
                    _craftingDecisionPanelController.gameObject.SetActive(false);
                    _craftingContentPanelController.gameObject.SetActive(true);
                    _craftingContentPanelController.Show();
                }
            }

            // The summary animation is hidden unless a plan is waiting and no job is ongoing.
            if (_craftingData.RuntimeData.IsOngoing || !_craftingData.RuntimeData.IsPlanned)
            {
                _craftingSummaryAnimationController.SetVisible(false, true);
            }
        }

        public void SetConfirmButtonInteractable(bool interactable)
        {
            _confirmButton.interactable = interactable;
        }

        /// <summary>
        /// The content panel opens only when no item or system is picked yet and an action other
        /// than NONE is set. The slider is reset to 0 on every click that gets past the early
        /// return.
        /// </summary>
        public void OnDecisionButtonClicked()
        {
            if (_craftingData.RuntimeData.PlannedCraftingActionData.Item == null && _craftingData.RuntimeData.PlannedCraftingActionData.System == null)
            {
                if (_craftingData.RuntimeData.PlannedCraftingActionData.PlannedCraftingAction == EPlannedCraftingAction.NONE)
                {
                    return;
                }

                _craftingDecisionPanelController.gameObject.SetActive(false);
                _craftingContentPanelController.gameObject.SetActive(true);
                _craftingTitlePanelController.Show();
                _craftingContentPanelController.Show();
            }

            _slider.value = 0.0f;
        }

        public void OnConfirmButtonClicked()
        {
            // Nothing happens until an item or a system has been picked.
            if (_craftingData.RuntimeData.PlannedCraftingActionData.Item != null ||
                _craftingData.RuntimeData.PlannedCraftingActionData.System != null)
            {
                _craftingData.RuntimeData.IsPlanned = true;

                if (_craftingData != null &&
                    _craftingData.RuntimeData.PlannedCraftingActionData.Item != null &&
                    _craftingData.RuntimeData.PlannedCraftingActionData.PlannedCraftingAction != EPlannedCraftingAction.CRAFT &&
                    _craftingData.RuntimeData.PlannedCraftingActionData.PlannedCraftingAction != EPlannedCraftingAction.NONE)
                {
                    // The item is held for the planned action. ResetPlannedCraftingAction unlocks
                    // it again.
                    _craftingData.RuntimeData.PlannedCraftingActionData.Item.Lock();
                }

                _craftingView.Hide(true);
                // Shows the crafting paper that EndOfDayView.OnShow also toggles from IsPlanned
                // and IsOngoing.
                _craftingPaperEndOfDayView.SetActive(true);
            }
        }

        public void OnBackButtonClicked()
        {
            if (_craftingData.RuntimeData.PlannedCraftingActionData.Item != null ||
                _craftingData.RuntimeData.PlannedCraftingActionData.System != null)
            {
                // The summary animation is shown only when something was picked.
                _craftingSummaryAnimationController.Show(false);
            }
            ResetPanel(true);
        }

        /// <summary>
        /// Unlocks the picked item, then clears Item, System and IsPlanned. PlannedCraftingAction
        /// is left as it is.
        /// </summary>
        private void ResetPlannedCraftingAction()
        {
            if (_craftingData.RuntimeData.PlannedCraftingActionData.Item != null)
            {
                _craftingData.RuntimeData.PlannedCraftingActionData.Item.Unlock();
            }

            _craftingData.RuntimeData.PlannedCraftingActionData.System = null;
            _craftingData.RuntimeData.PlannedCraftingActionData.Item = null;
            _craftingData.RuntimeData.IsPlanned = false;

            // An ongoing job keeps its end-of-day paper.
            if (!_craftingData.RuntimeData.IsOngoing)
            {
                _craftingPaperEndOfDayView.SetActive(false);
            }
        }

        /// <summary>
        /// The unlock check reads Item, System and PlannedCraftingAction before
        /// ResetPlannedCraftingAction clears Item and System. Calling the reset first would skip
        /// the unlock. Crafting resources are unlocked for every action except RECYCLE and NONE.
        /// </summary>
        public void ResetPanel(bool isVisible)
        {
            if (_craftingData.RuntimeData.PlannedCraftingActionData.Item != null || _craftingData.RuntimeData.PlannedCraftingActionData.System != null)
            {
                if (_craftingData.RuntimeData.PlannedCraftingActionData.PlannedCraftingAction != EPlannedCraftingAction.RECYCLE &&
                    _craftingData.RuntimeData.PlannedCraftingActionData.PlannedCraftingAction != EPlannedCraftingAction.NONE)
                {
                    _craftingData.RuntimeData.UnlockCraftingResources();
                }
            }

            _craftingDecisionPanelController.gameObject.SetActive(true);
            _craftingDecisionPanelController.Show();
            _craftingDecisionPanelController.SetAllTogglesOff(isVisible);
            _craftingContentPanelController.gameObject.SetActive(false);
            _craftingContentPanelController.SetAllTogglesOff();
            _craftingTitlePanelController.Show();
            ResetPlannedCraftingAction();
        }

        /// <summary>
        /// Re-enables only the close and back buttons.
        /// </summary>
        public void RefreshInteractable()
        {
            _closeButton.interactable = true;
            _backButton.interactable = true;
        }
    }
}
