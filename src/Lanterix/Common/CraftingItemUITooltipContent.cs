/*
 * Supplies crafting tooltip data for either an item or a ship system. The hovering code first sets
 * the planned action through SetCraftingAction, and GetOperationCost, Name and
 * DisplayOnExpeditonText then answer from whichever reference is assigned, with the item taking
 * precedence when both are set. IsValid only needs at least one of the two references.
 */
using I2.Loc;
using RG.Lanterix.Common;
using RG.Lanterix.Survival;
using UnityEngine;
using System;

namespace RG.Lanterix.Common
{
	public class CraftingItemUITooltipContent : TooltipContent
	{
		[Tooltip("Only one of the Item and System fields needs to have a value - this tooltip content is reused for both item and system tooltips in crafting UI")]
		[SerializeField]
		private IItem _item = null;   //for tooltip from crafting item ui

		[Tooltip("Only one of the Item and System fields needs to have a value - this tooltip content is reused for both item and system tooltips in crafting UI")]
		[SerializeField]
		private ShipSystem _system = null; //for tooltip from crafting system ui

		/// <summary>
		/// This field is not serialized, so until SetCraftingAction is called it holds the enum's
		/// zero value, and costs are looked up for that action.
		/// </summary>
		private EPlannedCraftingAction _craftingAction; //on what action we hover - upgrade, recycle, repair

		//------------------------------------------------------

		public void SetCraftingAction(EPlannedCraftingAction craftingAction)
		{
			_craftingAction = craftingAction;
		}

		/// <summary>
		/// With an item, the cost is chosen by the planned action. A system only yields a cost for
		/// UPGRADE, and every other combination, including neither reference set, logs an error and
		/// returns a default CraftingOperation.
		/// </summary>
		public CraftingOperation GetOperationCost()
		{
			if (_item != null)
			{
				switch (_craftingAction)
				{
					case EPlannedCraftingAction.CRAFT:
						return _item.GetCreateCost();
					case EPlannedCraftingAction.RECYCLE:
						return _item.GetRecyclingCostForCurrentLevel();
					case EPlannedCraftingAction.REPAIR:
						// Repair costs exist only on the concrete Item type, so an IItem of
						// another type falls through to the logged default operation.
						Item item = _item as Item;
						if (item != null)
						{
							return item.GetRepairCostsForCurrentLevel();
						}
						else
						{
							Debug.LogErrorFormat("Crafting operation was trying to get Repair cost for tooltip, but item was null. Returning default CraftingOperation object.");
							return new CraftingOperation();
						}
					case EPlannedCraftingAction.UPGRADE:
						return _item.GetUpgradeCostForCurrentLevel();
					default:
						// An action value outside the four handled cases throws instead of
						// returning a default.
						throw new ArgumentOutOfRangeException();
				}
			}

			// The item branch always returns or throws, so this point is reached only when _item
			// is null.
			if (_system != null && _craftingAction == EPlannedCraftingAction.UPGRADE)
			{
				return _system.GetUpgradeCostForCurrentLevel();
			}
            
			Debug.LogErrorFormat("Tooltip couldn't get correct crafting operation. Returning default CraftingOperation object.");
			return new CraftingOperation();
		}

		public override bool IsValid()
		{
			return _item != null || _system != null;
		}

		//--------------------------------------------------------------
		// properties

		public LocalizedString Name
		{
			get
			{
				// When both references are set the item name wins. With neither, an error is
				// logged and a LocalizedString built from "NULL" is returned.
				if (_item != null)
				{
					return _item.BaseStaticData.Name;
				}
				else if (_system != null)
				{
					return _system.Name;
				}
				else
				{
					Debug.LogErrorFormat("Returning empty localized string!");
					return new LocalizedString("NULL");
				}
			}
		}
		
		public bool DisplayOnExpeditonText
		{
			get 
			{ 
				if(_system == null)
				{
					return false;
				}
				else
				{
					// This is true only for a system that is not available during expeditions
					// while the upgrade action is hovered, and items always give false.
					return !(_system as ShipSystem).AvailableInCraftingDuringExpedition  && _craftingAction == EPlannedCraftingAction.UPGRADE;
				}
			}
		}

		public EPlannedCraftingAction CraftingAction => _craftingAction;
	}
}
