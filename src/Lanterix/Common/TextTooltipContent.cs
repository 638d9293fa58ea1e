/*
 * Carries a localized main text and an optional TooltipTerm for plain text tooltips. Only the main
 * text must be set and non-empty for IsValid to pass.
 */
using UnityEngine;
using I2.Loc;

namespace RG.Lanterix.Common
{
	public class TextTooltipContent : TooltipContent
	{
		[Tooltip("Generic tooltip content.")]
		[SerializeField]
		private LocalizedString _textTerm = null;

		[Tooltip("Additional term (optional).")]
		[SerializeField]
		private TooltipTerm _additionalTooltipContent = null;
		
		public LocalizedString TextTerm => _textTerm; 
		public TooltipTerm TTerm => _additionalTooltipContent; 
		
		public override bool IsValid()
		{
			return _textTerm != null && !_textTerm.IsNullOrEmpty();
		}
	}
}
