/*
 * Decides, each time the crafting list is shown for an action, whether this entry's item is listed
 * and whether it can be selected, and forwards selection changes to the content panel. OnShow
 * first filters by action type and item state and picks the matching cost. It then hides the entry
 * if the crafting system's level does not fit that cost, and otherwise marks it togglable only
 * when the resources can be locked. SetIsOnWithoutInvokingOnValueChange changes the toggle while
 * muting SetCraftingElement.
 */
using UnityEngine;

namespace RG.Lanterix.Survival
{
    public class CraftingItemController : CraftingCraftableController
    {
        [SerializeField] private IItem _item;
        /// <summary>
        /// Cleared only inside SetIsOnWithoutInvokingOnValueChange, so that setting IsOn there does
        /// not report a selection to the content panel.
        /// </summary>
        private bool _invokeOnValueChange = true;

        protected override Sprite SetSprite()
        {
            return _item.BaseStaticData.IconJournal;
        }

        public override void SetIsOnWithoutInvokingOnValueChange(bool isOn)
        {
            _invokeOnValueChange = false;
            IsOn = isOn;
            _invokeOnValueChange = true;
        }

        protected override void OnShow(OngoingCraftingActionData plannedCraftingAction)
        {
            CraftingOperation itemCraftingCost = null;
            // Every branch that hides the entry leaves itemCraftingCost null, so the level and
            // resource checks below run only for shown entries.
            switch (plannedCraftingAction.PlannedCraftingAction)
            {
                case EPlannedCraftingAction.CRAFT:
                    ConsumableRemedium c = _item as ConsumableRemedium;
                    // && binds tighter than ||, so the entry shows when the item is neither
                    // available nor on an expedition, or when it is a ConsumableRemedium below its
                    // maximum amount. For example, with a maximum of 5, an amount of 4 shows it
                    // and an amount of 5 does not.
                    if (!_item.BaseRuntimeData.IsAvailable && !_item.BaseRuntimeData.IsOnExpedition
                        || (c != null && c.RuntimeData.Amount <= c.StaticData.MaxAmount - 1))
                    {
                        gameObject.SetActive(true);
                        itemCraftingCost = _item.GetCreateCost();
                    }
                    else
                    {
                        gameObject.SetActive(false);
                    }

                    break;
                case EPlannedCraftingAction.RECYCLE:
                    // Recycle, repair and upgrade share one rule: the item must be lockable or
                    // already be the planned item, matched by ItemId, so the current choice stays
                    // listed.
                    if (_item.BaseRuntimeData.IsAvailable && (_item.IsLockable() || plannedCraftingAction.Item != null &&
                        plannedCraftingAction.Item.BaseStaticData.ItemId.Equals(_item.BaseStaticData.ItemId)))
                    {
                        gameObject.SetActive(true);
                        itemCraftingCost = _item.GetRecyclingCostForCurrentLevel();
                    }
                    else
                    {
                        gameObject.SetActive(false);
                    }

                    break;
                case EPlannedCraftingAction.REPAIR:
                    Item item = _item as Item;
                    // Only concrete Item instances can be repaired, since damage and repair costs
                    // are read from Item; a damaged item that is not available is hidden as well.
                    if (item != null && (item.RuntimeData.IsDamaged &&
                        (_item.IsLockable() || plannedCraftingAction.Item != null &&
                         plannedCraftingAction.Item.BaseStaticData.ItemId.Equals(_item.BaseStaticData.ItemId))))
                    {
                        if (item.RuntimeData.IsAvailable)
                        {
                            gameObject.SetActive(true);
                            itemCraftingCost = item.GetRepairCostsForCurrentLevel();
                        }
                        else
                        {
                            gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        gameObject.SetActive(false);
                    }
                    
                    break;
                case EPlannedCraftingAction.UPGRADE:
                    if (_item.IsUpgradable() && (_item.IsLockable() || plannedCraftingAction.Item != null &&
                                                 plannedCraftingAction.Item.BaseStaticData.ItemId.Equals(_item.BaseStaticData.ItemId)))
                    {
                        gameObject.SetActive(true);
                        itemCraftingCost = _item.GetUpgradeCostForCurrentLevel();
                    }
                    else
                    {
                        gameObject.SetActive(false);
                    }

                    break;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(plannedCraftingAction), plannedCraftingAction, null);
            }

            if (itemCraftingCost != null)
            {
                // The system level must reach the required level, and must equal it exactly when
                // the cost is marked AvailableOnlyOnRequiredSystemLevel. With a required level of
                // 2, level 1 always hides the entry and level 3 hides it only in that case.
                if (CraftingData.SystemLevel < itemCraftingCost.RequiredSystemLevel)
                {
                    gameObject.SetActive(false);
                }
                else if (CraftingData.SystemLevel > itemCraftingCost.RequiredSystemLevel && itemCraftingCost.AvailableOnlyOnRequiredSystemLevel)
                {
                    gameObject.SetActive(false);
                }
                else if (!AvailableResources.CanLockForCraftingUI(itemCraftingCost.Resources) && plannedCraftingAction.PlannedCraftingAction != EPlannedCraftingAction.RECYCLE)
                {
                    Togglable = false;
                    DisabledReason = NoResourcesTerm;
                }
                else
                {
                    Togglable = true;
                }
            }
        }

        public override void SetCraftingElement(bool isOn)
        {
            // Selecting passes this item to the content panel, and deselecting passes null.
            if (_invokeOnValueChange)
            {
                CraftingContentPanelController.SetItemForCraftingAction(isOn ? _item : null);
            }
        }
    }
}
