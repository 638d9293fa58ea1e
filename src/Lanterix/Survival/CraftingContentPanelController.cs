/*
 * Manages the planned crafting target stored in
 * _craftingData.RuntimeData.PlannedCraftingActionData. Show refreshes every craftable controller
 * from that data and resets the summary and scroll position. SetItemForCraftingAction and
 * SetSystemForCraftingAction follow the same order. They release resources locked for the previous
 * target, store the new target and update the confirm button through SetCraftingPlanned. They then
 * lock resources for the new target and show or hide the summary. The release must run while the
 * old target is still stored.
 */
using UnityEngine;

namespace RG.Lanterix.Survival
{
    public class CraftingContentPanelController : MonoBehaviour
    {
        [SerializeField] private CraftingData _craftingData;
        [SerializeField] private CraftingCraftableController[] _craftingCraftableControllers;
        [SerializeField] private RepairedCraftingPanelController _repairedCraftingPanelController;
        [SerializeField] private CraftingSummaryAnimationController _summaryController;
        [SerializeField] private CanvasGroup _itemSelectionPanel;
        [SerializeField] private SetScrollRectPosition _scrollRect;
        
        public void Show()
        {
            for (int i = 0; i < _craftingCraftableControllers.Length; i++)
            {
                // Every controller receives the same planned action data, so each can reflect the
                // current selection.
                _craftingCraftableControllers[i].Show(_craftingData.RuntimeData.PlannedCraftingActionData);
            }

            _itemSelectionPanel.interactable = true;

            _summaryController.Reset();

            // After Reset, only a planned item triggers SetForceTransition; a planned system alone
            // does not.
            if (_craftingData.RuntimeData.PlannedCraftingActionData.Item != null)
            {
                _summaryController.SetForceTransition();            
            }
            
            ResetSliderInitialValue();
        }
        
        /// <summary>
        /// Scrolls back to zero and refreshes scrollbar visibility each time the panel is shown.
        /// </summary>
        private void ResetSliderInitialValue()
        {
            _scrollRect.SetScrollRectPos(Vector2.zero);
            _scrollRect.RefreshScrollBarVisibility();
        }

        public void SetItemForCraftingAction(IItem item)
        {
            // While the summary is not Ready the call does nothing; the selection is dropped, not
            // queued.
            if (_summaryController.Ready)
            {
                if (_craftingData.RuntimeData.PlannedCraftingActionData.Item != null ||
                    _craftingData.RuntimeData.PlannedCraftingActionData.System != null)
                {
                    // Locked resources are released for the previous target only when its action
                    // is neither RECYCLE nor NONE.
                    if (_craftingData.RuntimeData.PlannedCraftingActionData.PlannedCraftingAction !=
                        EPlannedCraftingAction.RECYCLE &&
                        _craftingData.RuntimeData.PlannedCraftingActionData.PlannedCraftingAction !=
                        EPlannedCraftingAction.NONE)
                    {
                        _craftingData.RuntimeData.UnlockCraftingResources();
                    }
                }

                // The previous item is unlocked when the selection is cleared or moves to a
                // different ItemId. Reselecting the same ItemId keeps its lock.
                if (item == null || !IsCraftingActionPlannedForItem(item))
                {
                    if (IsPlannedActionItemUnlockNecessary())
                    {
                        _craftingData.RuntimeData.PlannedCraftingActionData.Item.Unlock();
                    }
                }

                _craftingData.RuntimeData.PlannedCraftingActionData.Item = item;

                SetCraftingPlanned(item != null);

                if (item != null)
                {
                    _craftingData.RuntimeData.LockCraftingResources();
                }

                _summaryController.Show(item != null);
            }      
        }

        /// <summary>
        /// Matches by static ItemId rather than by reference, so two instances sharing an ItemId
        /// count as the same.
        /// </summary>
        private bool IsCraftingActionPlannedForItem(IItem item)
        {
            return _craftingData.RuntimeData.PlannedCraftingActionData.Item != null && 
                   item.BaseStaticData.ItemId.Equals(_craftingData.RuntimeData.PlannedCraftingActionData.Item
                       .BaseStaticData.ItemId);
        }

        /// <summary>
        /// True only when an item is planned and the action is neither CRAFT nor NONE.
        /// </summary>
        private bool IsPlannedActionItemUnlockNecessary()
        {
            return _craftingData.RuntimeData.PlannedCraftingActionData.Item != null &&
                _craftingData.RuntimeData.PlannedCraftingActionData.PlannedCraftingAction !=
                   EPlannedCraftingAction.CRAFT &&
                   _craftingData.RuntimeData.PlannedCraftingActionData.PlannedCraftingAction !=
                   EPlannedCraftingAction.NONE;
        }

        /// <summary>
        /// Same sequence as SetItemForCraftingAction but with no Ready guard and no unlocking of a
        /// previous item.
        /// </summary>
        public void SetSystemForCraftingAction(ShipSystem system)
        { 
            if (_craftingData.RuntimeData.PlannedCraftingActionData.Item != null ||
                _craftingData.RuntimeData.PlannedCraftingActionData.System != null)
            {
                if (_craftingData.RuntimeData.PlannedCraftingActionData.PlannedCraftingAction !=
                    EPlannedCraftingAction.RECYCLE &&
                    _craftingData.RuntimeData.PlannedCraftingActionData.PlannedCraftingAction !=
                    EPlannedCraftingAction.NONE)
                {
                    _craftingData.RuntimeData.UnlockCraftingResources();
                }
            }

            _craftingData.RuntimeData.PlannedCraftingActionData.System = system;
            SetCraftingPlanned(system != null);

            // Resources are locked only after a non-null target is stored; passing null leaves
            // them released.
            if (system != null)
            {
                _craftingData.RuntimeData.LockCraftingResources();
            }

            _summaryController.Show(system != null);
        }
        
        /// <summary>
        /// false clears RuntimeData.IsPlanned, but true does not set it; true only enables the
        /// confirm button.
        /// </summary>
        public void SetCraftingPlanned(bool planned)
        {
            if (!planned)
            {
                _craftingData.RuntimeData.IsPlanned = false;
            }

            _repairedCraftingPanelController.SetConfirmButtonInteractable(planned);
        }

        public void SetAllTogglesOff()
        {
            for (int i = 0; i < _craftingCraftableControllers.Length; i++)
            {
                // Goes through each subclass's SetIsOnWithoutInvokingOnValueChange rather than the
                // IsOn setter.
                _craftingCraftableControllers[i].SetIsOnWithoutInvokingOnValueChange(false);
            }
        }
    }
}
