/*
 * Renders TextTooltipContent into a single TextMeshPro label as the main text term, a newline,
 * then the optional additional term. Any other content type is ignored, and the label keeps its
 * previous text.
 */
using RG.Lanterix.Common;
using TMPro;
using UnityEngine;

namespace RG.Lanterix.Common
{
    public class StarlogTooltipContentHandler : TooltipContentHandler
    {
        [Tooltip("Text handler of tooltip.")]
        [SerializeField]
        private TextMeshProUGUI _text = null;

        //------------------------------------------------------------------
        
        private string _termString = "";

        //------------------------------------------------------------------

        public override void HandleContent(TooltipContent content)
        {
            if (content is TextTooltipContent)
            {
                HandleItemTooltipContent(content as TextTooltipContent);
            }
        }

        //------------------------------------------------------------------

        private void HandleItemTooltipContent(TextTooltipContent content)
        {
            // A missing TooltipTerm or an empty term becomes an empty string, so the label ends
            // with a bare newline instead of failing.
            if(content.TTerm == null || string.IsNullOrEmpty(content.TTerm.Term))
            {
                _termString = string.Empty;
            }
            else
            {
                _termString = content.TTerm.Term;
            }

            _text.text = $"{content.TextTerm}{System.Environment.NewLine}{_termString}"; 
        }
    }
}
