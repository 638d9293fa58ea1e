/*
 * Tooltip handler that accepts only TextTooltipContent and writes its TextTerm, a newline and the
 * optional TTerm term into the label; other content types leave the label unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using RG.Lanterix;

namespace RG.Lanterix.Common
{
    public class StarlogUITooltipContentHandler : TooltipContentHandler
    {
        [Tooltip("Text handler of tooltip.")]
        [SerializeField]
        private TextMeshProUGUI _text;

        /// <summary>
        /// Holds the optional second part; it is reassigned on every call.
        /// </summary>
        private string _termString;

        public override void HandleContent(TooltipContent content)
        {
            if (content as TextTooltipContent)
            {
                HandleItemTooltipContent((TextTooltipContent)content);
            }
        }

        private void HandleItemTooltipContent(TextTooltipContent content)
        {
            // With no term, the text becomes the first value followed by a bare newline.
            if (string.IsNullOrEmpty(content.TTerm.Term))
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
