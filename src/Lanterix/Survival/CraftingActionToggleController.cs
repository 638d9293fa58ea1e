/*
 * Counts how many candidates exist for the one crafting action this toggle stands for, shows how
 * many of them the player can afford, and enables the toggle only when at least one candidate
 * exists. Show drives it. SetItemsCountText walks the item list, and for upgrades also the ship
 * systems, filtering by crafting system level and item state. It writes the affordable count to
 * the label and stores the wider candidate count. Show then derives Togglable from that stored
 * count, and SetDisabled fades the visuals to match. When the toggle changes,
 * SetPlannedCraftingAction passes this action, or NONE, on to the decision panel.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Survival
{
    public class CraftingActionToggleController : MonoBehaviour
    {
        [SerializeField] private CraftingData _craftingData;
        [SerializeField] private EPlannedCraftingAction _craftingAction;
        [SerializeField] private CraftingDecisionPanelController _craftingDecisionPanelController;
        [SerializeField] private TextMeshProUGUI _itemsCountText;
        [SerializeField] private ItemList _itemList;
        [SerializeField] private NavigationOverrideToggle _toggle;
        [SerializeField] private Image _icon;
        [SerializeField] private TextMeshProUGUI _titleText;
        [SerializeField] private Image _availableImage;
        [SerializeField] private TextMeshProUGUI _availableText;
        [SerializeField] private ShipSystem[] _shipSystems;
        [SerializeField] private ExpeditionData _expeditionData;
        [SerializeField] private PlayerResources _playerResources;
        [SerializeField] private SuitData _suitData;
        
        /// <summary>
        /// Candidates found by the last SetItemsCountText pass, whether or not they are affordable;
        /// Show reads it right after that pass to decide Togglable.
        /// </summary>
        private int _currentVisibleItemsCount;
        
        public bool IsOn
        {
            get => _toggle.isOn;
            set => _toggle.isOn = value;
        }

        /// <summary>
        /// Kept apart from Interactable below: Show always sets Interactable to true and leaves
        /// enabling to Togglable alone.
        /// </summary>
        public bool Togglable
        {
            get => _toggle.Togglable;
            set => _toggle.Togglable = value;
        }

        public bool Interactable
        {
            get => _toggle.interactable;
            set => _toggle.interactable = value;
        }

        public void Show()
        {
            SetItemsCountText();
            //We know the value of _currentVisibleItemsCount at this point, so we can check whether the toggle should be enabled or not
            Togglable = _currentVisibleItemsCount > 0;
            Interactable = true;

            // SetDisabled reads Togglable, so it has to run after the assignment above.
            SetDisabled();
        }
        
        /// <summary>
        /// Keeps each graphic's RGB and changes only alpha, 1 when togglable and 0.5 otherwise, so
        /// a later Show with candidates restores full opacity.
        /// </summary>
        private void SetDisabled()
        {
            //Disabled
            _icon.color = new Color(_icon.color.r, _icon.color.g, _icon.color.b, Togglable ? 1.0f : 0.5f);
            _toggle.image.color = new Color(_toggle.image.color.r, _toggle.image.color.g, _toggle.image.color.b , Togglable ? 1.0f : 0.5f);
            _availableImage.color = new Color(_availableImage.color.r, _availableImage.color.g, _availableImage.color.b, Togglable ? 1.0f : 0.5f);
            _availableText.color = new Color(_availableText.color.r, _availableText.color.g, _availableText.color.b, Togglable ? 1.0f : 0.5f);
            _titleText.color = new Color(_titleText.color.r, _titleText.color.g, _titleText.color.b, Togglable ? 1.0f : 0.5f);
        }
        
        /// <summary>
        /// Keeps two tallies: availableItemsCount counts candidates whose cost CanLockForCraftingUI
        /// accepts and is what the label shows; nonDamagedItemsCount counts every candidate and
        /// becomes _currentVisibleItemsCount. With 3 candidates of which 1 is affordable, the label
        /// reads 1 and the toggle is still enabled.
        /// </summary>
        private void SetItemsCountText()
        {
            _currentVisibleItemsCount = 0;
            int availableItemsCount = 0;
            int nonDamagedItemsCount = 0;

            for (int i = 0; i < _itemList.Items.Count; i++)
            {
                IItem item = _itemList.Items[i];

                switch (_craftingAction)
                {
                    case EPlannedCraftingAction.CRAFT:
                        CraftingOperation createCost = item.GetCreateCost();

                        // Items needing a higher crafting system level than the current one are
                        // left out of both tallies.
                        if(createCost.RequiredSystemLevel > _craftingData.SystemLevel)
                            continue;

                        //Remediums can be crafted again while they are below their max amount
                        bool remediumCraftable = item is ConsumableRemedium remedium && remedium.RuntimeData.Amount <= (remedium.StaticData.MaxAmount - 1);

                        // Items already available or out on an expedition are skipped unless they
                        // are a remedium below its max; with MaxAmount 3, amount 2 passes and
                        // amount 3 is skipped.
                        if((item.BaseRuntimeData.IsAvailable || item.BaseRuntimeData.IsOnExpedition) && !remediumCraftable) 
                            continue;

                        // An unaffordable item still counts as a candidate, so the label can read
                        // 0 while the toggle stays enabled.
                        if (_playerResources.CanLockForCraftingUI(createCost.Resources))
                            availableItemsCount++;

                        nonDamagedItemsCount++;
                        break;
                    case EPlannedCraftingAction.RECYCLE:

                        CraftingOperation recycleCost = item.GetRecyclingCostForCurrentLevel();
                        
                        // Recycling needs the item in hand, the level met and the item lockable;
                        // no resource check, so every match counts as available.
                        if(!item.BaseRuntimeData.IsAvailable || recycleCost.RequiredSystemLevel > _craftingData.SystemLevel || !item.IsLockable()) continue;

                        availableItemsCount++;
                        nonDamagedItemsCount++;
                        break;
                    case EPlannedCraftingAction.REPAIR:

                        // Only the concrete Item type exposes damage state and repair costs; any
                        // other IItem is skipped.
                        if (item is not Item craftableItem)
                            continue;

                        CraftingOperation repairCost = craftableItem.GetRepairCostsForCurrentLevel();

                        if(repairCost.RequiredSystemLevel > _craftingData.SystemLevel || !craftableItem.RuntimeData.IsDamaged || !item.BaseRuntimeData.IsAvailable || !item.IsLockable()) continue;
                    
                        if (_playerResources.CanLockForCraftingUI(repairCost.Resources))
                            availableItemsCount++;

                        nonDamagedItemsCount++;
                        break;
                    case EPlannedCraftingAction.UPGRADE:
                        
                        // Upgradability and lockability are checked before the upgrade cost is
                        // fetched.
                        if(!item.IsUpgradable()) continue;
                        
                        if(!item.IsLockable()) continue;

                        CraftingOperation upgradeCost = item.GetUpgradeCostForCurrentLevel();
                        
                        if(upgradeCost.RequiredSystemLevel > _craftingData.SystemLevel) continue;
                        

                        if (_playerResources.CanLockForCraftingUI(upgradeCost.Resources))
                            availableItemsCount++;

                        nonDamagedItemsCount++;
                        break;
                    default:
                        // Any other value, NONE included, throws, so _craftingAction must be one
                        // of the four handled actions.
                        throw new ArgumentOutOfRangeException();
                }
            }

            // Ship systems count only toward the upgrade toggle; a null array skips them.
            if (_shipSystems != null && _craftingAction == EPlannedCraftingAction.UPGRADE)
            {
                for (int i = 0; i < _shipSystems.Length; i++)
                {
                    // Systems not flagged for crafting during an expedition are skipped while one
                    // is ongoing or planned.
                    if (!_shipSystems[i].AvailableInCraftingDuringExpedition && 
                        (_expeditionData.RuntimeData.IsOngoing || _expeditionData.RuntimeData.IsPlanned))  continue;

                    if (_shipSystems[i].IsUpgradable && _shipSystems[i].IsAvailable)
                    {
                        //Player can't upgrade Suit from Ship. Player can only upgrade it during Planet. In other case ignore Suit and Expedition panels
                        if (_shipSystems[i] == _suitData || _shipSystems[i] == _expeditionData)
                        {
                            // Suit and expedition systems also need a non-null CurrentPlanetDeck,
                            // not just no ongoing or planned expedition.
                            if (_expeditionData.RuntimeData.IsOngoing || _expeditionData.RuntimeData.IsPlanned || _expeditionData.RuntimeData.CurrentPlanetDeck == null)
                            {
                                continue;
                            }
                        }
                        
                        CraftingOperation upgradeCost = _shipSystems[i].GetUpgradeCostForCurrentLevel();
                        
                        if(upgradeCost.RequiredSystemLevel > _craftingData.SystemLevel)
                            continue;
                        
                        if (_playerResources.CanLockForCraftingUI(upgradeCost.Resources))
                            availableItemsCount++;
                        
                        nonDamagedItemsCount++;
                    }
                }
            }
            
            // The label shows only the affordable tally, while the line below stores the wider
            // candidate tally.
            _itemsCountText.text = $"{availableItemsCount}";
            _currentVisibleItemsCount = nonDamagedItemsCount;
        }


        /// <summary>
        /// Toggle value-change handler: on selects this toggle's action, off resets the decision
        /// panel to NONE.
        /// </summary>
        public void SetPlannedCraftingAction(bool toggleValue)
        {
            if (toggleValue)
            {
                _craftingDecisionPanelController.SetPlannedCraftingAction(_craftingAction);
            }
            else
            {
                _craftingDecisionPanelController.SetPlannedCraftingAction(EPlannedCraftingAction.NONE);
            }
        }
    }
}
