/*
 * Keeps one ration toggle on the end-of-day screen in step with the rationing state for one
 * character and one item, and passes user changes to the rationing manager. The checked state is
 * reloaded on enable and whenever the rationing listener list fires. It is set without raising the
 * change event, so a refresh never rations again. Interactability is recalculated after each user
 * change.
 */
using RG.Lanterix.Common;
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Survival
{
    public class EndOfDayViewRationToggleController : ToggleController, IRefreshInteractable
    {
        [SerializeField]
        private EndOfDayRationingBarView _rationingBar;

        [SerializeField]
        private EndOfDayView _endOfDayView;

        [SerializeField]
        private RationingListenerList _rationingListenerList;

        [SerializeField]
        private IItem _rationingItem;

        public void OnEnable()
        {
            RefreshDisplay();
        }

        protected void Start()
        {
            // Registered in Start and removed in OnDestroy, so a destroyed toggle stops receiving
            // rationing updates.
            _rationingListenerList.Register(RefreshDisplay);
        }

        private void OnDestroy()
        {
            _rationingListenerList.Unregister(RefreshDisplay);
        }

        public override void OnToggleValueChangedAction(bool toggleValue)
        {
            _endOfDayView.RationingManager.CharacterRationed(_rationingBar.CharacterIndex, _rationingItem);
            RefreshInteractable();
        }

        private void RefreshDisplay()
        {
            SetToggleWithoutInvokingValueChange(_endOfDayView.RationingManager.RationingData.IsItemRationedForCharacter(_rationingBar.CharacterIndex, _rationingItem.BaseStaticData.ItemId));
        }

        public void RefreshInteractable()
        {
            // Usable when the item can still be rationed, or when it is already rationed to this
            // character so a checked toggle is not locked. The character must also be eligible for
            // the item.
            bool itemEnabled = _endOfDayView.RationingManager.IsItemAvailableForRationing(_rationingItem) || _endOfDayView.RationingManager.RationingData.IsItemRationedForCharacter(_rationingBar.CharacterIndex, _rationingItem.BaseStaticData.ItemId);
            bool characterEligibleForItem = _endOfDayView.RationingManager.CanItemBeRationedToCharacter(_rationingItem, _rationingBar.CharacterIndex);
            _toggle.interactable = itemEnabled && characterEligibleForItem;
        }
    }
}
