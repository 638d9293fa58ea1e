/*
 * Sets the crafting title from the planned action type. With NONE the back button is hidden and
 * the "what to do" prompt is shown; each of the four actions shows the back button with its own
 * mode term. Any other enum value throws ArgumentOutOfRangeException.
 */
using I2.Loc;
using System;
using TMPro;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    public class CraftingTitlePanelController : MonoBehaviour
    {
        [SerializeField] private CraftingData _craftingData;
        [SerializeField] private GameObject _backButton;
        [SerializeField] private TextMeshProUGUI _titleText;

        [SerializeField] private LocalizedString _whatToDoTerm;
        [SerializeField] private LocalizedString _craftModeTerm;
        [SerializeField] private LocalizedString _recycleModeTerm;
        [SerializeField] private LocalizedString _repairModeDoTerm;
        [SerializeField] private LocalizedString _upgradeModeTerm;

        /// <summary>
        /// Reads PlannedCraftingActionData, so the title follows the action being chosen, not the
        /// ongoing one. It changes only when Show is called again.
        /// </summary>
        public void Show()
        {
            switch ( _craftingData.RuntimeData.PlannedCraftingActionData.PlannedCraftingAction )
            {
                case EPlannedCraftingAction.NONE:
                    _backButton.SetActive( false );
                    _titleText.text = _whatToDoTerm;
                    break;
                case EPlannedCraftingAction.CRAFT:
                    _backButton.SetActive( true );
                    _titleText.text = _craftModeTerm;
                    break;
                case EPlannedCraftingAction.RECYCLE:
                    _backButton.SetActive( true );
                    _titleText.text = _recycleModeTerm;
                    break;
                case EPlannedCraftingAction.REPAIR:
                    _backButton.SetActive( true );
                    _titleText.text = _repairModeDoTerm;
                    break;
                case EPlannedCraftingAction.UPGRADE:
                    _backButton.SetActive( true );
                    _titleText.text = _upgradeModeTerm;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
