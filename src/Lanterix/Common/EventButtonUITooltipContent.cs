/*
 * Serialized data for an event button tooltip: active and inactive localized terms plus an
 * optional additional term, all exposed read-only.
 */
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.Common
{
	public class EventButtonUITooltipContent : TooltipContent
	{
		#region PRIVATE_MEMBERS

		[Tooltip("Button UI term - Active")]
			[SerializeField] private I2.Loc.LocalizedString _eventActiveButtonTerm = null;
		
		[Tooltip("Button UI term - Inactive")]
			[SerializeField] private I2.Loc.LocalizedString _eventInactiveButtonTerm = null;

		[Tooltip("Additional term (optional).")]
			[SerializeField] private TooltipTerm _additionalTooltipContent = null;

		#endregion // PRIVATE_MEMBERS

		#region PUBLIC_PROPERTIES

		public I2.Loc.LocalizedString EventActiveButtonTerm
		{
			get { return _eventActiveButtonTerm; }
		}

		public I2.Loc.LocalizedString EventInactiveButtonTerm
		{
			get { return _eventInactiveButtonTerm; }
		}

		public TooltipTerm EventButtonUITooltipTerm
		{
			get { return _additionalTooltipContent; }
		}

		#endregion

		public override bool IsValid()
		{
			// Valid only when both button terms are assigned and non-empty; the optional
			// additional term is not checked, so a valid instance may still have it unset.
			return _eventActiveButtonTerm != null && !_eventActiveButtonTerm.IsNullOrEmpty() 
				&& _eventInactiveButtonTerm != null && !_eventInactiveButtonTerm.IsNullOrEmpty();
		}
	}
}
