/*
 * Drives one ration toggle inside RationingView, either for the view's character or, when
 * _rationToAll is set, for the whole crew. OnShow reads interactability and the checked state from
 * the view without firing the change event. A user change calls RationToAll or RationItem, and
 * each of those re-shows every toggle.
 */
using RG.Lanterix.Common;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    public class RationingViewRationToggleController : ToggleController, IRefreshInteractable
    {
        [SerializeField]
        private RationingView _rationingView;

        [SerializeField]
        private IItem _rationingItem;

        /// <summary>
        /// Switches to crew-wide mode. The toggle is then checked when all eligible characters have
        /// the item.
        /// </summary>
        [SerializeField]
        private bool _rationToAll;

        public void OnShow()
        {
            bool itemEnabled = false;
            bool valueForToggle = false;
            
            if (_rationToAll)
            {
                itemEnabled = _rationingView.CanRationItem(_rationingItem);
                bool enoughForEveryone = _rationingView.CanBeRationedToAll(_rationingItem);
                // The crew-wide toggle also needs enough of the item for everyone.
                _toggle.interactable = itemEnabled && enoughForEveryone;
                valueForToggle = _rationingView.WasRationedToAll(_rationingItem);
            }
            else
            {
                itemEnabled = _rationingView.CanRationItem(_rationingItem);
                bool characterEligibleForItem = _rationingView.CanBeRationedToCharacter(_rationingItem);
                _toggle.interactable = itemEnabled && characterEligibleForItem;
                valueForToggle = _rationingView.IsItemRationedForThisCharacter(_rationingItem);
            }

            SetToggleWithoutInvokingValueChange(valueForToggle);
        }

        public override void OnToggleValueChangedAction(bool toggleValue)
        {
            if (_rationToAll)
            {
                _rationingView.RationToAll(_rationingItem);
            }
            else
            {
                _rationingView.RationItem(_rationingItem);
            }
        }

        public void RefreshInteractable()
        {
        }
    }
}
