/*
 * Builds the end-of-day tooltip from an EndDayTooltipContent: a title, a status line and an
 * optional extra term on three lines, written to a TextMeshPro text component.
 */
using RG.Lanterix.Survival;
using System;
using TMPro;
using UnityEngine;

namespace RG.Lanterix.Common
{
    public class EndDayTooltipContentHandler : TooltipContentHandler
    {
        [Tooltip("Text handler of tooltip.")]
        [SerializeField]
        private TextMeshProUGUI _text = default;

        private string _endDayStatus;
        private string _termString;

        public override void HandleContent(TooltipContent content)
        {
            if (content is EndDayTooltipContent)
                HandleItemTooltipContent((EndDayTooltipContent) content);
        }

        private void HandleItemTooltipContent(EndDayTooltipContent content)
        {
            // The status depends only on whether the day's event is resolved. Unresolved shows the
            // not-ready word in red; resolved shows the ready word in green.
            if (!content.Data.DailyEventResolved)
                _endDayStatus = $"{content.StatusName}: <color=red>{content.NotReady}</color=red>";
            else
                _endDayStatus = $"{content.StatusName}: <color=green>{content.Ready}</color=green>";

            if (string.IsNullOrEmpty(content.EndDayTooltipTerm.Term))
                _termString = string.Empty;
            else
                _termString = content.EndDayTooltipTerm.Term;

            _text.text = $"{content.EndDayName}{Environment.NewLine}{_endDayStatus}{Environment.NewLine}{_termString}";
        }
    }
}
