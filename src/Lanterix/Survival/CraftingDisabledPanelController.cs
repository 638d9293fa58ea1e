/*
 * Fills the panel shown when crafting cannot be used, reading only from _craftingData. When an
 * action is ongoing, it shows the target's icon, the remaining time and a localized label for the
 * action type. Otherwise it shows the blocked-reason title and description, falling back to the
 * static default terms when the runtime terms are empty.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Survival
{
    public class CraftingDisabledPanelController : MonoBehaviour
    {
        [SerializeField] private CraftingData _craftingData;
        [SerializeField] private Image _itemIcon;
        [SerializeField] private TextMeshProUGUI _timeLeft;
        [SerializeField] private TextMeshProUGUI _action;
        [SerializeField] private TextMeshProUGUI _title;
        [SerializeField] private TextMeshProUGUI _description;
        [SerializeField] private GameObject _craftingDisabledOngoing;
        [SerializeField] private GameObject _craftingDisabledDescription;
        /// <summary>
        /// Labels for the four ongoing action types; Show picks one by the ongoing action's
        /// PlannedCraftingAction.
        /// </summary>
        [SerializeField] private LocalizedString _currentlyCraftedTerm;
        [SerializeField] private LocalizedString _currentlyRecycledTerm;
        [SerializeField] private LocalizedString _currentlyRepairedTerm;
        [SerializeField] private LocalizedString _currentlyUpgradedTerm;
        
        public void Show()
        {
            if (_craftingData.RuntimeData.IsOngoing)
            {
                _craftingDisabledOngoing.SetActive(true);
                _craftingDisabledDescription.SetActive(false);
                // Item takes priority over System; if both are null, the icon keeps whatever
                // sprite it already had.
                if (_craftingData.RuntimeData.OngoingCraftingActionData.Item != null)
                {
                    _itemIcon.sprite = _craftingData.RuntimeData.OngoingCraftingActionData.Item.BaseStaticData.IconJournal;
                    
                }
                else if (_craftingData.RuntimeData.OngoingCraftingActionData.System != null)
                {
                    _itemIcon.sprite = _craftingData.RuntimeData.OngoingCraftingActionData.System.Icon;
                }
                
                // Remaining time is total minus elapsed, shown as a plain integer: a total of 10
                // and a current time of 4 display 6.
                _timeLeft.text =  (_craftingData.RuntimeData.CraftingTotalTime - _craftingData.RuntimeData.CraftingCurrentTime).ToString();
                switch (_craftingData.RuntimeData.OngoingCraftingActionData.PlannedCraftingAction)
                {
                    case EPlannedCraftingAction.CRAFT:
                        _action.text = _currentlyCraftedTerm;
                        break;
                    case EPlannedCraftingAction.RECYCLE:
                        _action.text = _currentlyRecycledTerm;
                        break;
                    case EPlannedCraftingAction.REPAIR:
                        _action.text = _currentlyRepairedTerm;
                        break;
                    case EPlannedCraftingAction.UPGRADE:
                        _action.text = _currentlyUpgradedTerm;
                        break;
                    // NONE and any value outside the four handled actions throw, so an ongoing
                    // action must have one of them set before Show runs.
                    default:
                        throw new System.ArgumentOutOfRangeException();
                }
            }
            else
            {
                _craftingDisabledOngoing.SetActive(false);
                _craftingDisabledDescription.SetActive(true);
                // This is the same empty-term fallback that SetDisabledReason applies, so runtime
                // terms that were never set, or were restored empty from a save, still show the
                // default text.
                if (string.IsNullOrEmpty(_craftingData.RuntimeData.BlockedPanelTitleTerm.mTerm))
                    _title.text = _craftingData.StaticData.BlockedPanelDefaultTitleTerm;
                else
                    _title.text = _craftingData.RuntimeData.BlockedPanelTitleTerm;

                if (string.IsNullOrEmpty(_craftingData.RuntimeData.BlockedPanelDescriptionTerm.mTerm))
                    _description.text = _craftingData.StaticData.BlockedPanelDefaultDescriptionTerm;
                else
                    _description.text = _craftingData.RuntimeData.BlockedPanelDescriptionTerm;
            }
        }

    }
}
