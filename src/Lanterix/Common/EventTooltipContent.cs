/*
 * Holds the localized words and survival data asset for the daily-event tooltip.
 * EventTooltipContentHandler picks one of three status phrases from the survival data and shows it
 * under the event name.
 */
using I2.Loc;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.Common
{
    public class EventTooltipContent : TooltipContent
    {
        [Tooltip("Reference to survival data scriptable object.")]
        [SerializeField]
        private SurvivalData _data = default;
        [Tooltip("Term containing phrase - Event.")]
        [SerializeField]
        private LocalizedString _eventName = default;
        [Tooltip("Term containing phrase - Decision made.")]
        [SerializeField]
        private LocalizedString _decisionMade = default;
        [Tooltip("Term containing phrase - Need decision.")]
        [SerializeField]
        private LocalizedString _decisionAwaits = default;
        [Tooltip("Term containing phrase - Status.")]
        [SerializeField]
        private LocalizedString _statusName = default;
        /// <summary>
        /// Shown in place of both decision phrases until the starlog has been opened on the first
        /// day.
        /// </summary>
        [Tooltip("Term containing phrase - Open starlog.")]
        [SerializeField]
        private LocalizedString _openStarlog = default;
        [Tooltip("Additional term (optional).")]
        [SerializeField]
        private TooltipTerm _additionalTooltipTerm = default;

        public LocalizedString EventName => _eventName;
        public LocalizedString StatusName => _statusName;
        public LocalizedString DecisionMade => _decisionMade;
        public LocalizedString DecisionAwaits => _decisionAwaits;
        public SurvivalData Data => _data;
        public TooltipTerm EventTooltipTerm => _additionalTooltipTerm;
        public LocalizedString OpenStarlog => _openStarlog;

        /// <summary>
        /// Valid only with a survival data asset and a non-empty event name; the status phrases and
        /// extra term are not checked.
        /// </summary>
        public override bool IsValid()
        {
            return _data != null && (string)_eventName != null && !_eventName.IsNullOrEmpty();
        }
    }
}
