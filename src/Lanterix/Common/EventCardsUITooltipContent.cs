/*
 * Serialized data tying a tooltip to the choice card it describes, plus an optional additional
 * term; it is valid only when a card controller is assigned.
 */
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.Common
{
	public class EventCardsUITooltipContent : TooltipContent
	{
		#region PRIVATE_MEMBERS

		[Tooltip("Current card controller.")]
		[SerializeField] private ChoiceCardController _choice = null;

		[Tooltip("Additional term (optional).")]
			[SerializeField] private TooltipTerm _additionalTooltipContent = null;

		#endregion // PRIVATE_MEMBERS

		#region PUBLIC_PROPERTIES

		public ChoiceCardController Choice
		{
			get { return _choice; }
		}

		public TooltipTerm EventCardsUITooltipTerm
		{
			get { return _additionalTooltipContent; }
		}

		#endregion

		public override bool IsValid()
		{
			return _choice != null;
		}
	}
}
