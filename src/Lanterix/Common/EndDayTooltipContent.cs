/*
 * Holds the localized words and survival data asset for the end-of-day tooltip.
 * EndDayTooltipContentHandler reads them through the read-only properties to show whether the day
 * can end.
 */
using I2.Loc;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.Common
{
    public class EndDayTooltipContent : TooltipContent
    {
        [Tooltip("Reference to survival data scriptable object.")]
        [SerializeField]
        private SurvivalData _data = default;
        [Tooltip("Term containing phrase - End of day.")]
        [SerializeField]
        private LocalizedString _endDayName = default;
        [Tooltip("Term containing phrase - Status.")]
        [SerializeField]
        private LocalizedString _statusName = default;
        [Tooltip("Term containing phrase - Ready.")]
        [SerializeField]
        private LocalizedString _statusReady = default;
        [Tooltip("Term containing phrase - Not ready.")]
        [SerializeField]
        private LocalizedString _statusNotReady = default;
        /// <summary>
        /// May be left without a term; the handler then shows an empty final line.
        /// </summary>
        [Tooltip("Additional term (optional).")]
        [SerializeField]
        private TooltipTerm _additionalTooltipTerm = default;

        public LocalizedString EndDayName => _endDayName;
        public LocalizedString StatusName => _statusName;
        public LocalizedString Ready => _statusReady;
        public LocalizedString NotReady => _statusNotReady;
        public SurvivalData Data => _data;
        public TooltipTerm EndDayTooltipTerm => _additionalTooltipTerm;

        /// <summary>
        /// Valid only with a survival data asset and an end-of-day name that converts to a
        /// non-null, non-empty string. The status words and extra term are not checked.
        /// </summary>
        public override bool IsValid()
        {
            return _data != null && (string)_endDayName != null && !_endDayName.IsNullOrEmpty();
        }

    }
}
