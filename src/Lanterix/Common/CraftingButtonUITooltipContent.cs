/*
 * Holds the inspector-set references for a crafting button's tooltip: a crafting data asset, three
 * localized phrases for the active, inactive and busy states, and an optional extra term. These
 * are exposed read-only for a content handler to choose from. IsValid requires the data asset and
 * all three phrases to be set and non-empty, and it does not check the additional term.
 */
using I2.Loc;
using RG.Lanterix.Common;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.Common
{
	public class CraftingButtonUITooltipContent : TooltipContent
	{
		[Tooltip("Reference to crafting data scriptable object.")]
		[SerializeField]
		private CraftingData _craftingData = null;

		[Tooltip("Term containing phrase - Active")]
		[SerializeField]
		private LocalizedString _craftingActiveButtonTerm = null;

		[Tooltip("Term containing phrase - Inactive")]
		[SerializeField]
		private LocalizedString _craftingInactiveButtonTerm = null;

		[Tooltip("Term containing phrase - Busy")]
		[SerializeField]
		private LocalizedString _craftingBusyButtonTerm = null;

		[Tooltip("Additional term (optional).")]
		[SerializeField]
		private TooltipTerm _additionalTooltipContent = null;

		//------------------------------------------------------

		public CraftingData Data => _craftingData;
		public LocalizedString CraftingActiveButtonTerm => _craftingActiveButtonTerm; 
		public LocalizedString CraftingInactiveButtonTerm => _craftingInactiveButtonTerm; 
		public LocalizedString CraftingBusyButtonTerm => _craftingBusyButtonTerm; 
		public TooltipTerm CraftingButtonUITooltipTerm => _additionalTooltipContent; 

		//------------------------------------------------------
		
		public override bool IsValid()
		{
			// Each null check comes before its IsNullOrEmpty call, so the && short-circuit skips
			// the call on an unassigned term and the method returns false.
			return _craftingData != null
				&& _craftingActiveButtonTerm != null && !_craftingActiveButtonTerm.IsNullOrEmpty()
				&& _craftingInactiveButtonTerm != null && !_craftingInactiveButtonTerm.IsNullOrEmpty()
				&& _craftingBusyButtonTerm != null && !_craftingBusyButtonTerm.IsNullOrEmpty();
		}
	}
}
