/*
 * Fills a TextMeshPro label with the TextTerm of text tooltip content. Content of any other type
 * leaves the label unchanged.
 */
using RG.Lanterix.Common;
using TMPro;
using UnityEngine;

namespace RG.Lanterix.Menu
{
    public class TextTooltipContentHandler : TooltipContentHandler
    {
        [SerializeField] private TextMeshProUGUI _text = null;

        public override void HandleContent(TooltipContent content)
        {
            TextTooltipContent textTooltipContent = content as TextTooltipContent;
            if (textTooltipContent != null)
            {
                _text.text = textTooltipContent.TextTerm;
            }
        }
    }
}
