/*
 * Tooltip data for a button: one label for the active state, one for the inactive state, plus an
 * optional extra term; ExpeditionUITooltipContentHandler picks between the two labels.
 */
using I2.Loc;
using UnityEngine;

namespace RG.Lanterix.Common
{
    public class UIButtonTooltipContent : TooltipContent
    {
        [Tooltip("Button UI term - Active")]
        [SerializeField]
        private LocalizedString _activeButtonTerm;

        [Tooltip("Button UI term - Inactive")]
        [SerializeField]
        private LocalizedString _inactiveButtonTerm;

        [Tooltip("Additional term (optional).")]
        [SerializeField]
        private TooltipTerm _additionalTooltipContent;

        public LocalizedString ActiveButtonTerm
        {
            get
            {
                return _activeButtonTerm;
            }
        }

        public LocalizedString InactiveButtonTerm
        {
            get
            {
                return _inactiveButtonTerm;
            }
        }

        public TooltipTerm ButtonUITooltipTerm
        {
            get
            {
                return _additionalTooltipContent;
            }
        }

        public override bool IsValid()
        {
            // Valid only when both labels convert to a non-null string and are not empty; the
            // extra term is not checked, so content without it is still valid.
            return (string)_activeButtonTerm != null && !_activeButtonTerm.IsNullOrEmpty()  && (string)_inactiveButtonTerm != null && !_inactiveButtonTerm.IsNullOrEmpty();
        }
    }
}
