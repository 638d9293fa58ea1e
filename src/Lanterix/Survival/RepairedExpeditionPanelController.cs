/*
 * Runs the repaired expedition panel as a short wizard: destination, then character, then
 * equipment, plus a locked page used when no expedition can be planned. _currentPanel holds the
 * page: SetStartingPage picks it on Initialize, ShowNextPanel and ShowPreviousPanel step it, and
 * SwitchPanel shows the matching page, progress orbs, back button state and summary stage.
 * ExpeditionView calls Initialize when the window opens, ShowNextPanel and PrintLastSummary from
 * its accept button, and ResetPanel to clear choices. The accept button's last requested state is
 * kept so RefreshInteractable can restore it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Survival
{
    public class RepairedExpeditionPanelController : MonoBehaviour, IRefreshInteractable
    {
        /// <summary>
        /// NONE is the value before Initialize runs; SwitchPanel shows nothing for it.
        /// </summary>
        public enum EExpeditionPanels
        {
            NONE,
            DESTINATION,
            CHARACTER,
            EQUIPMENT,
            LOCKED
        }

        [SerializeField]
        [Header("Data")]
        [Tooltip("Expedition Data scriptable object holding informations about expedition system.")]
        private ExpeditionData _expeditionData;
        
        [SerializeField]
        [Header("References")]
        [Tooltip("Reference to back button that is used to go to previous panel.")]
        private Button _backButton;
        [SerializeField]
        [Tooltip("Reference to accept button that is used to go to next panel.")]
        private Button _acceptButton;
        [SerializeField] private Button _closeButton;
        [SerializeField]
        [Tooltip("Reference to top panel.")]
        private GameObject _topPanel;
        [SerializeField]
        [Tooltip("Locked expedition panel.")]
        private LockedPanelController _lockedPanel;
        [SerializeField]
        [Tooltip("Destination Panel for choosing destination for the expedition.")]
        private DestinationPanelController _destinationPanel;
        [SerializeField]
        [Tooltip("Characters Panel for choosing character for the expedition.")]
        private CharacterPanelController _characterPanel;
        [SerializeField]
        [Tooltip("Equipment Panel for choosing equipment for the expedition.")]
        private EquipmentPanelController _equipmentPanel;
        [SerializeField]
        [Tooltip("Summary prined paper for showing made choices for the expedition.")]
        private ExpeditionSummaryAnimationController _summary;
        [SerializeField]
        [Tooltip("Destination progress orb.")]
        private GameObject _progressOrbDestination;
        [SerializeField]
        [Tooltip("Character progress orb.")]
        private GameObject _progressOrbCharacter;
        [SerializeField]
        [Tooltip("Equipment progress orb.")]
        private GameObject _progressOrbEquipment;

        [SerializeField] private CraftingData _craftingData;
        [SerializeField] private SuitData _suitData;

        private EExpeditionPanels _currentPanel;

        /// <summary>
        /// Only SetAcceptButtonInteractable writes this; the locked page disables the button
        /// directly, leaving this value as it was.
        /// </summary>
        private bool _lastAcceptButtonInteractableState;
        
        public EExpeditionPanels GetPanelStatus() => _currentPanel;

        /// <summary>
        /// True on every page except equipment, including LOCKED and NONE, where ShowNextPanel then
        /// changes nothing.
        /// </summary>
        public bool CanShowNextPanel => _currentPanel != EExpeditionPanels.EQUIPMENT;
        
        public void Initialize()
        {
            SetStartingPage();
        }

        /// <summary>
        /// Clears the sub-panels' choices and the printed summary but leaves the current page as it
        /// is.
        /// </summary>
        public void ResetPanel()
        {
            _destinationPanel.ResetDestination();
            _characterPanel.ResetCharacters();
            _equipmentPanel.ResetEquipment();
            _summary.ResetSummary();
        }

        private void SetStartingPage()
        {
            // Any one of these locks planning: an ongoing expedition, a repaired but inactive one,
            // no current planet deck, crafting ongoing or planned on the expedition or suit
            // system, or only one live character. Locking is tested first, so a plan already made
            // still opens on the locked page if one of these holds.
            if (_expeditionData.RuntimeData.IsOngoing || (!_expeditionData.RuntimeData.IsActive &&
                                                          _expeditionData.RuntimeData.IsRepaired) ||
                _expeditionData.RuntimeData.CurrentPlanetDeck == null ||
                (_craftingData.RuntimeData.IsOngoing &&
                 (_craftingData.RuntimeData.OngoingCraftingActionData.System == _expeditionData ||
                  _craftingData.RuntimeData.OngoingCraftingActionData.System == _suitData)) ||
                (_craftingData.RuntimeData.IsPlanned &&
                 (_craftingData.RuntimeData.PlannedCraftingActionData.System == _expeditionData ||
                  _craftingData.RuntimeData.PlannedCraftingActionData.System == _suitData)) ||
                CharacterManager.Instance.GetCharacterList().GetLiveCharactersCount() == 1)
            {
                _currentPanel = EExpeditionPanels.LOCKED;
            }
            else if (_expeditionData.RuntimeData.IsPlanned)
            {
                // A finished plan reopens on its last page, the equipment choice.
                _currentPanel = EExpeditionPanels.EQUIPMENT;
            }
            else
            {
                _currentPanel = EExpeditionPanels.DESTINATION;
            }

            SwitchPanel();
        }

        /// <summary>
        /// Steps only from destination to character to equipment; from any other page it returns
        /// before SwitchPanel, so nothing is redrawn.
        /// </summary>
        public void ShowNextPanel()
        {
            switch (_currentPanel)
            {
                case EExpeditionPanels.DESTINATION:
                    _currentPanel = EExpeditionPanels.CHARACTER;
                    break;
                case EExpeditionPanels.CHARACTER:
                    _currentPanel = EExpeditionPanels.EQUIPMENT;
                    break;
                default:
                    return;
            }

            SwitchPanel();
        }

        /// <summary>
        /// Mirror of ShowNextPanel: equipment to character to destination, with no step back from
        /// destination or locked.
        /// </summary>
        public void ShowPreviousPanel()
        {
            switch (_currentPanel)
            {
                case EExpeditionPanels.CHARACTER:
                    _currentPanel = EExpeditionPanels.DESTINATION;
                    break;
                case EExpeditionPanels.EQUIPMENT:
                    _currentPanel = EExpeditionPanels.CHARACTER;
                    break;
                default:
                    return;
            }
            
            SwitchPanel();
        }

        private void SwitchPanel()
        {
            switch (_currentPanel)
            {
                case EExpeditionPanels.DESTINATION:
                    ShowDestinationPanel();
                    break;
                case EExpeditionPanels.CHARACTER:
                    ShowCharacterPanel();
                    break;
                case EExpeditionPanels.EQUIPMENT:
                    ShowEquipmentPanel();
                    break;
                case EExpeditionPanels.LOCKED:
                    ShowLockedPanel();
                    break;
            }
        }

        private void ShowLockedPanel()
        {
            _summary.SetSummaryState(ExpeditionSummaryAnimationController.ESummaryState.HIDDEN);
            // Accept is disabled and the top panel hidden, so the locked page offers no way
            // forward; RefreshInteractable also keeps accept off here.
            _acceptButton.interactable = false;
            
            _lockedPanel.Initialize();
            
            _destinationPanel.gameObject.SetActive(false);
            _characterPanel.gameObject.SetActive(false);
            _equipmentPanel.gameObject.SetActive(false);
            _topPanel.gameObject.SetActive(false);
            _lockedPanel.gameObject.SetActive(true);
        }

        private void ShowDestinationPanel()
        {
            // The summary is hidden only when no destination is chosen yet, so stepping back here
            // after choosing one keeps the summary already printed.
            if (_expeditionData.RuntimeData.PlannedExpeditionData.ChosenDestination == null)
            {
                _summary.SetSummaryState(ExpeditionSummaryAnimationController.ESummaryState.HIDDEN);
            }

            // Each show path calls the sub-panel's Initialize every time, including when the page
            // is reached through the back button.
            _destinationPanel.Initialize();
            
            _destinationPanel.gameObject.SetActive(true);

            // The first page has no previous page, so back is disabled; the character and
            // equipment pages enable it again.
            _backButton.interactable = false;
            
            // The orbs fill cumulatively: one on destination, two on character, three on
            // equipment.
            _progressOrbDestination.SetActive(true);
            _progressOrbCharacter.SetActive(false);
            _progressOrbEquipment.SetActive(false);
            
            _characterPanel.gameObject.SetActive(false);
            _equipmentPanel.gameObject.SetActive(false);
            _topPanel.gameObject.SetActive(true);
            _lockedPanel.gameObject.SetActive(false);
        }

        private void ShowCharacterPanel()
        {
            // The summary runs one stage behind the page: the character page prints the
            // destination stage, and the equipment page prints the character stage.
            // PrintLastSummary prints the equipment stage once the plan is accepted.
            _summary.SetSummaryState(ExpeditionSummaryAnimationController.ESummaryState.DESTINATION);
            
            _characterPanel.Initialize();
            
            _characterPanel.gameObject.SetActive(true);

            _backButton.interactable = true;
            
            _progressOrbDestination.SetActive(true);
            _progressOrbCharacter.SetActive(true);
            _progressOrbEquipment.SetActive(false);
            
            _destinationPanel.gameObject.SetActive(false);
            _equipmentPanel.gameObject.SetActive(false);
            _topPanel.gameObject.SetActive(true);
            _lockedPanel.gameObject.SetActive(false);
        }

        private void ShowEquipmentPanel()
        {
            _summary.SetSummaryState(ExpeditionSummaryAnimationController.ESummaryState.CHARACTER);
            
            _equipmentPanel.Initialize();
            
            _equipmentPanel.gameObject.SetActive(true);
            
            _backButton.interactable = true;
            
            _progressOrbDestination.SetActive(true);
            _progressOrbCharacter.SetActive(true);
            _progressOrbEquipment.SetActive(true);
            
            _characterPanel.gameObject.SetActive(false);
            _destinationPanel.gameObject.SetActive(false);
            _topPanel.gameObject.SetActive(true);
            _lockedPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// ExpeditionView calls this from accept on the equipment page, right after setting
        /// IsPlanned.
        /// </summary>
        public void PrintLastSummary()
        {
            _summary.SetSummaryState(ExpeditionSummaryAnimationController.ESummaryState.EQUIPMENT);
        }

        public void SetAcceptButtonInteractable(bool interactable)
        {
            _acceptButton.interactable = interactable;
            // Stored so that RefreshInteractable can restore this value later.
            _lastAcceptButtonInteractableState = interactable;
        }

        public void OnBackButtonPresed()
        {
            ShowPreviousPanel();
        }

        public void RefreshInteractable()
        {
            // The close button is always re-enabled. Accept returns to the last value recorded by
            // SetAcceptButtonInteractable, except on the locked page where it stays disabled.
            _closeButton.interactable = true;
            _acceptButton.interactable = _currentPanel != EExpeditionPanels.LOCKED && _lastAcceptButtonInteractableState;
        }
    }
}
