/*
 * Routes tooltip content by its runtime type to one of three overloads: plain text, a
 * reactivate-toggle button, or a crafting confirm button. Each overload writes a headline, a
 * newline and an optional additional term into _text. For button content the headline depends on
 * live UI state read at display time: the toggle's or confirm button's interactable flag, plus
 * whether the crafting data reports an ongoing run. Content of any other type leaves the text
 * unchanged.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace RG.Lanterix.Common
{
	public class CraftingUITooltipContentHandler : TooltipContentHandler
	{
		[Tooltip("Text handler of tooltip.")]
		[SerializeField] private TextMeshProUGUI _text;

		[Tooltip("Panel confirm button.")]
		[SerializeField] private Button _confirmButton;

		[Tooltip("Screen confirm toggle.")]
		[SerializeField] private Toggle _reactivateToggle;

		/// <summary>
		/// Scratch value rewritten by every overload before it is used.
		/// </summary>
		private string _termString;

		public override void HandleContent( TooltipContent content )
		{
			// The as-cast result is tested through Unity object truthiness, and the checks run in
			// order, so the first matching type wins.
			if ( ( content ) as TextTooltipContent )
			{
				HandleItemTooltipContent(( TextTooltipContent ) ( object ) content);
			}
			else if ( ( content ) as UIButtonTooltipContent )
			{
				HandleItemTooltipContent(( UIButtonTooltipContent ) ( object ) content);
			}
			else if ( ( content ) as CraftingButtonUITooltipContent )
			{
				HandleItemTooltipContent(( CraftingButtonUITooltipContent ) ( object ) content);
			}
		}

		private void HandleItemTooltipContent( TextTooltipContent content )
		{
			// A null or empty term gives an empty string, so the text then ends with a bare
			// newline.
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

		private void HandleItemTooltipContent( UIButtonTooltipContent content )
		{
			if ( string.IsNullOrEmpty(content.ButtonUITooltipTerm.Term) )
			{
				_termString = string.Empty;
			}
			else
			{
				_termString = content.ButtonUITooltipTerm.Term;
			}

			string buttonType = string.Empty;

			// This headline follows the reactivate toggle, not the confirm button.
			if ( _reactivateToggle.interactable )
				buttonType = content.ActiveButtonTerm;
			else
				buttonType = content.InactiveButtonTerm;

			_text.text = string.Format("{0}{1}{2}", buttonType, Environment.NewLine, _termString);
		}

		private void HandleItemTooltipContent( CraftingButtonUITooltipContent content )
		{
			if ( string.IsNullOrEmpty(content.CraftingButtonUITooltipTerm.Term) )
			{
				_termString = string.Empty;
			}
			else
			{
				_termString = content.CraftingButtonUITooltipTerm.Term;
			}

			string buttonType = string.Empty;

			// There are three cases: an interactable button gives the active term, a blocked
			// button with no ongoing run gives the inactive term, and a blocked button during a
			// run gives the busy term. Together they cover every combination.
			if ( _confirmButton.interactable )
				buttonType = content.CraftingActiveButtonTerm;
			else if ( !_confirmButton.interactable && !content.Data.RuntimeData.IsOngoing )
				buttonType = content.CraftingInactiveButtonTerm;
			else if ( !_confirmButton.interactable && content.Data.RuntimeData.IsOngoing )
				buttonType = content.CraftingBusyButtonTerm;

			_text.text = string.Format("{0}{1}{2}", buttonType, Environment.NewLine, _termString);
		}
	}
}
