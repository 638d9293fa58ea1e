/*
 * Builds the daily-event tooltip from an EventTooltipContent: the event name, a status line and an
 * optional extra term, written to a TextMeshPro text component.
 */
using RG.Lanterix.Survival;
using System;
using TMPro;
using UnityEngine;

namespace RG.Lanterix.Common
{
    public class EventTooltipContentHandler : TooltipContentHandler
    {
        [Tooltip("Text handler of tooltip.")]
        [SerializeField]
        private TextMeshProUGUI _text = default;

        private string _eventStatus;
        private string _termString;

        public override void HandleContent(TooltipContent content)
        {
            if (content as EventTooltipContent)
                HandleItemTooltipContent((EventTooltipContent) content);
        }

        private void HandleItemTooltipContent(EventTooltipContent content)
        {
            // The checks run in order, so an unopened starlog takes precedence: it shows the
            // open-starlog prompt even when the event is already resolved. Otherwise red means a
            // decision awaits and green means it was made.
            if (!content.Data.StarlogOpenedOnFirstDay)
                _eventStatus = $"{content.StatusName}: <color=red>{content.OpenStarlog}</color=red>";
            else if (!content.Data.DailyEventResolved)
                _eventStatus = $"{content.StatusName}: <color=red>{content.DecisionAwaits}</color=red>";
            else
                _eventStatus = $"{content.StatusName}: <color=green>{content.DecisionMade}</color=green>";

            if (string.IsNullOrEmpty(content.EventTooltipTerm.Term))
                _termString = string.Empty;
            else
                _termString = content.EventTooltipTerm.Term;

            _text.text = $"{content.EventName}{Environment.NewLine}{_eventStatus}{Environment.NewLine}{_termString}";
        }
    }
}
