/*
 * Base for one selectable entry in the crafting panel. Subclasses supply the icon sprite, the show
 * logic and the selection handling. Show tags the tooltip with the planned action, makes the
 * toggle interactable and calls the subclass's OnShow. SetDisabled runs last, so the Togglable and
 * DisabledReason values in place after OnShow are what get displayed.
 */
using RG.Lanterix.Common;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace RG.Lanterix.Survival
{
    public abstract class CraftingCraftableController : MonoBehaviour
    {
        [SerializeField,FormerlySerializedAs("_availableResoruces")] protected PlayerResources AvailableResources;
        [SerializeField] private NavigationOverrideToggle _toggle;
        [SerializeField] private Image _icon;
        [SerializeField] private GameObject _disabled;
        [SerializeField] private TextMeshProUGUI _disabledText;
        [SerializeField] protected CraftingContentPanelController CraftingContentPanelController;
        [SerializeField] protected CraftingData CraftingData;
        [SerializeField] protected LocalizedString NoResourcesTerm;
        [SerializeField] protected LocalizedString LevelTerm;
        [SerializeField] private CraftingItemUITooltipContent _craftingItemUiTooltipContent;

        protected bool Togglable
        {
            get => _toggle.Togglable;
            set => _toggle.Togglable = value;
        }
        
        public bool IsOn
        {
            get => _toggle.isOn;
            set => _toggle.isOn = value;
        }
        
        /// <summary>
        /// Text placed in the disabled overlay by SetDisabled; subclasses fill it.
        /// </summary>
        protected string DisabledReason;

        public abstract void SetIsOnWithoutInvokingOnValueChange(bool isOn);
        protected abstract void OnShow(OngoingCraftingActionData plannedCraftingAction);
        protected abstract Sprite SetSprite();
        public abstract void SetCraftingElement(bool isOn);

        /// <summary>
        /// The icon sprite is set once here from SetSprite; later Show calls do not change it.
        /// </summary>
        public void Awake()
        {
            _icon.sprite = SetSprite();
        }

        public void Show(OngoingCraftingActionData plannedCraftingAction)
        {
            _craftingItemUiTooltipContent.SetCraftingAction(plannedCraftingAction.PlannedCraftingAction);
            _toggle.interactable = true;
            OnShow(plannedCraftingAction);
            SetDisabled();
        }

        /// <summary>
        /// When not Togglable, shows the overlay with DisabledReason and drops icon and toggle
        /// alpha to 0.5.
        /// </summary>
        private void SetDisabled()
        {
            //Disabled
            _disabled.SetActive(!Togglable);
            _disabledText.text = DisabledReason;
            _icon.color = new Color(_icon.color.r, _icon.color.g, _icon.color.b, Togglable ? 1.0f : 0.5f);
            _toggle.image.color = new Color(_toggle.image.color.r, _toggle.image.color.g, _toggle.image.color.b , Togglable ? 1.0f : 0.5f);
        }
    }
}
