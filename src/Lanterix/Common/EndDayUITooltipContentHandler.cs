/*
 * Shows end-day tooltips: a TextTooltipContent becomes its text term, a newline and its optional
 * additional term, and other content types are ignored.
 */
using System;
using UnityEngine;
using TMPro;

namespace RG.Lanterix.Common
{
	public class EndDayUITooltipContentHandler : TooltipContentHandler
	{
		[Tooltip("Text handler of tooltip.")]
		[SerializeField] private TextMeshProUGUI _text;

		private string _termString;

		public override void HandleContent( TooltipContent content )
		{
			if ( ( content ) as TextTooltipContent )
			{
				HandleItemTooltipContent(( TextTooltipContent ) ( object ) content);
			}
		}

		private void HandleItemTooltipContent( TextTooltipContent content )
		{
			if ( string.IsNullOrEmpty(content.TTerm.Term) )
			{
				_termString = string.Empty;
			}
			else
			{
				_termString = content.TTerm.Term;
			}

			_text.text = string.Format("{0}{1}{2}", content.TextTerm, Environment.NewLine, _termString);
		}
	}
}
