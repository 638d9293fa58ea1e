/*
 * Drives the crafting decision panel's action toggles and writes the chosen action into the
 * crafting data's planned action.
 */
using UnityEngine;

namespace RG.Lanterix.Survival
{
    public class CraftingDecisionPanelController : MonoBehaviour
    {
        [SerializeField] private CraftingData _craftingData;
        [SerializeField] private RepairedCraftingPanelController _repairedCraftingPanelController;
        [SerializeField] private CraftingActionToggleController[] _toggles;

        public void Show()
        {
            for (int i = 0; i < _toggles.Length; i++)
            {
                _toggles[i].Show();
            }
        }

        public void SetPlannedCraftingAction(EPlannedCraftingAction plannedCraftingAction)
        {
            _craftingData.RuntimeData.PlannedCraftingActionData.PlannedCraftingAction = plannedCraftingAction;
        }

        /// <summary>
        /// Sets every toggle's interactability from the argument and always turns it off, whatever
        /// isVisible is.
        /// </summary>
        public void SetAllTogglesOff(bool isVisible)
        {
            for (int i = 0; i < _toggles.Length; i++)
            {
                _toggles[i].Interactable = isVisible;
                _toggles[i].IsOn = false;
            }
        }
    }
}
