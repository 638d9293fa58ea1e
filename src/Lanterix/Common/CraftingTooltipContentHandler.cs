/*
 * Turns a CraftingTooltipContent into the text of the crafting tooltip. HandleContent passes only
 * that content type on to HandleItemTooltipContent. That method picks a status section from the
 * crafting system's repair, availability and busy state, looks up the level name and extra term,
 * and writes the combined string to the text component. When the system is ready,
 * GetItemsCountText counts how many entries the player could craft, recycle, upgrade or repair
 * right now.
 */
using RG.Lanterix.Survival;
using System;
using System.Text;
using TMPro;
using UnityEngine;

namespace RG.Lanterix.Common
{
    public class CraftingTooltipContentHandler : TooltipContentHandler
    {
        [Tooltip("Text handler of tooltip.")]
        [SerializeField]
        private TextMeshProUGUI _text = default;
        [SerializeField]
        private PlayerResources _playerResources = default;
        [SerializeField]
        private ItemList _itemList = default;
        [SerializeField]
        private ExpeditionData _expeditionData = default;
        [SerializeField]
        private  CraftingData _craftingData = default;
        [SerializeField]
        private ShipSystem[] _shipSystems = default;

        /// <summary>
        /// These strings are kept across calls, so a part that is not reassigned on a later call
        /// shows its previous value.
        /// </summary>
        private string _systemStatusString;
        private string _levelNameString;
        private string _termString;

        [SerializeField]
        private SuitData _suitData = default;

        /// <summary>
        /// Content of any other type is ignored, and the text stays as it was.
        /// </summary>
        public override void HandleContent(TooltipContent content)
        {
            if (content as CraftingTooltipContent)
                HandleItemTooltipContent((CraftingTooltipContent) content);
        }

        private void HandleItemTooltipContent(CraftingTooltipContent content)
        {
            // The four branches cover every state and are tested in this order: ready shows the
            // item counts, then damaged (red), then busy (yellow), and a repaired, idle but
            // unavailable system shows unavailable (yellow).
            if (content.CraftingSystem.RuntimeData.IsRepaired && content.CraftingSystem.IsAvailable
                && !content.CraftingSystem.RuntimeData.IsOngoing)
            {
                var builder = new StringBuilder();

                // AppendLine of a newline emits two line breaks, so the counts start after a blank
                // line below the level name.
                builder.AppendLine(Environment.NewLine);
                builder.AppendLine($"{content.CraftableItemsTerm} <color=green>{GetItemsCountText(EPlannedCraftingAction.CRAFT)}</color=green>");
                builder.AppendLine($"{content.RecyclableItemsTerm} <color=green>{GetItemsCountText(EPlannedCraftingAction.RECYCLE)}</color=green>");
                builder.AppendLine($"{content.UpgradeableItemsTerm} <color=green>{GetItemsCountText(EPlannedCraftingAction.UPGRADE)}</color=green>");
                builder.AppendLine($"{content.RepairableItemsTerm} <color=green>{GetItemsCountText(EPlannedCraftingAction.REPAIR)}</color=green>");

                _systemStatusString = builder.ToString();
            }
            else if (!content.CraftingSystem.RuntimeData.IsRepaired)
                _systemStatusString = $"{Environment.NewLine}{content.Status}: <color=red>{content.Damaged.ToString()}</color=red>";
            else if (content.CraftingSystem.RuntimeData.IsOngoing)
                _systemStatusString = $"{Environment.NewLine}{content.Status}: <color=yellow>{content.Busy.ToString()}</color=yellow>";
            else if (content.CraftingSystem.RuntimeData.IsRepaired && !content.CraftingSystem.IsAvailable)
                _systemStatusString = $"{Environment.NewLine}{content.Status}: <color=yellow>{content.Unavailable.ToString()}</color=yellow>";

            // Level numbers start at 1, so level 2 reads entry 1. When the level lies past the end
            // of the list, for example level 5 with four names, the name from the previous call
            // stays.
            if (content.CraftingNamesWithLevel != null && content.CraftingSystem.SystemLevel - 1 < content.CraftingNamesWithLevel.Count)
                _levelNameString = content.CraftingNamesWithLevel[content.CraftingSystem.SystemLevel - 1];
        
            if (string.IsNullOrEmpty(content.CraftingTooltipTerm.Term))
                _termString = string.Empty;
            else
                _termString = content.CraftingTooltipTerm.Term;

            _text.text = $"{_levelNameString}{_systemStatusString}{Environment.NewLine}{_termString}";
        }

        /// <summary>
        /// Returns a count rather than text. It uses the handler's own serialized item list,
        /// crafting data and player resources, not those of the content. An action outside the four
        /// handled values throws ArgumentOutOfRangeException.
        /// </summary>
        private int GetItemsCountText(EPlannedCraftingAction craftingAction)
        {
            var count = 0;
            for (var i = 0; i < _itemList.Items.Count; i++)
            {
                var item = _itemList.Items[i];
                switch (craftingAction)
                {
                    case EPlannedCraftingAction.CRAFT:
                        var costForLevel = item.GetCreateCost();
                        if (costForLevel.RequiredSystemLevel <= _craftingData.SystemLevel)
                        {
                            var itemToRemedium = item as ConsumableRemedium;
                            // Skips items the player already has, whether available or out on an
                            // expedition, except consumable remedies below their cap. With
                            // MaxAmount 3, an amount of 2 is still counted, while an amount of 3
                            // is skipped.
                            if ((item.BaseRuntimeData.IsAvailable || item.BaseRuntimeData.IsOnExpedition) 
                            && (itemToRemedium == null || itemToRemedium.RuntimeData.Amount > itemToRemedium.StaticData.MaxAmount - 1))
                            {
                                continue;
                            }

                            // A craftable item is counted only if the player can lock the
                            // resources of its create cost.
                            if (_playerResources.CanLockForCraftingUI(costForLevel.Resources))
                                count++;
                        }
                        break;
                    case EPlannedCraftingAction.RECYCLE:
                        var recyclingCost = item.GetRecyclingCostForCurrentLevel();
                        // Recycling needs an available, lockable item whose recycling cost fits
                        // the crafting level; no resource check is made.
                        if (item.BaseRuntimeData.IsAvailable && item.IsLockable() && recyclingCost.RequiredSystemLevel <= _craftingData.SystemLevel)
                            count++;
                        break;
                    case EPlannedCraftingAction.REPAIR:
                        // Only entries of type Item have repair costs. They count only while
                        // damaged, available, lockable and affordable.
                        if (item is Item itemToRepair)
                        {
                            var repairCostForLevel = itemToRepair.GetRepairCostsForCurrentLevel();
                            if (repairCostForLevel.RequiredSystemLevel <= _craftingData.SystemLevel 
                                && itemToRepair.RuntimeData.IsDamaged && _playerResources.CanLockForCraftingUI(repairCostForLevel.Resources) 
                                && itemToRepair.IsLockable() && item.BaseRuntimeData.IsAvailable)
                            {
                                count++;
                            }
                        }
                        break;
                    case EPlannedCraftingAction.UPGRADE:
                        // Upgrade counts ignore the item's availability; they check only that it
                        // is upgradable, lockable, affordable and within the crafting level.
                        if (item.IsUpgradable())
                        {
                            var upgradeCost = item.GetUpgradeCostForCurrentLevel();
                            if (upgradeCost.RequiredSystemLevel <= _craftingData.SystemLevel &&
                            _playerResources.CanLockForCraftingUI(upgradeCost.Resources) && item.IsLockable())
                            {
                                count++;
                            }
                        }
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            // Ship systems add to the upgrade count only.
            if (_shipSystems != null && craftingAction == EPlannedCraftingAction.UPGRADE)
            {
                for (var i = 0; i < _shipSystems.Length; i++)
                {
                    // Systems not marked for use during expeditions are skipped while an
                    // expedition is ongoing or planned.
                    if (!_shipSystems[i].AvailableInCraftingDuringExpedition && (_expeditionData.RuntimeData.IsOngoing || _expeditionData.RuntimeData.IsPlanned))
                    {
                        continue;
                    }
                    if (_shipSystems[i].IsUpgradable && _shipSystems[i].IsAvailable)
                    {
                        // The suit and expedition systems count only when no expedition is ongoing
                        // or planned and a current planet deck is set; every other system passes
                        // this test.
                        if ((_shipSystems[i] != _suitData && _shipSystems[i] != _expeditionData) || (!_expeditionData.RuntimeData.IsOngoing
                            && !_expeditionData.RuntimeData.IsPlanned && _expeditionData.RuntimeData.CurrentPlanetDeck != null))
                        {
                            var upgradeCost = _shipSystems[i].GetUpgradeCostForCurrentLevel();
                            if (upgradeCost.RequiredSystemLevel <= _craftingData.SystemLevel &&
                            _playerResources.CanLockForCraftingUI(upgradeCost.Resources))
                            {
                                count++;
                            }
                        }
                    }
                }
            }

            return count;
        }

    }
}
