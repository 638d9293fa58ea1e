/*
 * Builds the expedition tooltip from an ExpeditionTooltipContent and writes it to one or two
 * TextMeshPro text components. It derives a status line from the expedition system's repair,
 * availability, planet-deck and ongoing state, and looks up the level names and extra terms. With
 * _displaySuitInfo set, the main text lists the expedition and suit names and terms, and the
 * status goes to the second component. Otherwise the main text holds the expedition name and
 * status, and the second component is cleared.
 */
using RG.Lanterix.Survival;
using System;
using TMPro;
using UnityEngine;

namespace RG.Lanterix.Common
{
    public class ExpeditionTooltipContentHandler : TooltipContentHandler
    {
        [Tooltip("Text handler of tooltip.")]
        [SerializeField]
        private TextMeshProUGUI _text = default;

        private string _systemStatusString;
        private string _levelNameString;
        private string _termString;

        [Tooltip("Text handler of tooltip.")]
        [SerializeField]
        private TextMeshProUGUI _statusText = default;
        private string _suitLevelNameString;
        private string _suitTermString;

        [SerializeField]
        private bool _displaySuitInfo;

        public override void HandleContent(TooltipContent content)
        {
            if (content as ExpeditionTooltipContent)
                HandleItemTooltipContent((ExpeditionTooltipContent) content);
        }

        private void HandleItemTooltipContent(ExpeditionTooltipContent content)
        {
            // A ready system shows no status line. Otherwise the first match wins: damaged (red),
            // no current planet deck (yellow unavailable), then unavailable or ongoing (yellow
            // busy). Together the branches cover every state.
            if (content.Data.RuntimeData.IsRepaired && content.Data.IsAvailable 
            && content.Data.RuntimeData.CurrentPlanetDeck != null && !content.Data.RuntimeData.IsOngoing)
            {
                _systemStatusString = string.Empty;
            }
            else if (!content.Data.RuntimeData.IsRepaired)
                _systemStatusString = $"{Environment.NewLine}{content.Status}: <color=red>{content.Damaged.ToString()}</color=red>";
            else if (content.Data.RuntimeData.CurrentPlanetDeck == null)
                _systemStatusString = $"{Environment.NewLine}{content.Status}: <color=yellow>{content.Unavailable.ToString()}</color=yellow>";
            else if ((content.Data.RuntimeData.IsRepaired && !content.Data.IsAvailable) 
            || content.Data.RuntimeData.IsOngoing)
            {
                _systemStatusString = $"{Environment.NewLine}{content.Status}: <color=yellow>{content.Busy.ToString()}</color=yellow>";
            }
                

            // Level 1 reads entry 0. A level past the end of the list keeps the name from the
            // previous call, since the string fields persist between calls.
            if (content.ExpeditionNamesWithLevel != null && content.Data.SystemLevel - 1 < content.ExpeditionNamesWithLevel.Count)
                _levelNameString = content.ExpeditionNamesWithLevel[content.Data.SystemLevel - 1];

            if (string.IsNullOrEmpty(content.ExpeditionTooltipTerm.Term))
                _termString = string.Empty;
            else
                _termString = content.ExpeditionTooltipTerm.Term;

            // The suit name is looked up only in the suit layout, with the same level-minus-one
            // indexing.
            if (_displaySuitInfo && content.SuitLevelName != null && content.SuitData.SystemLevel - 1 < content.SuitLevelName.Count) 
                _suitLevelNameString = content.SuitLevelName[content.SuitData.SystemLevel - 1];

            if (_displaySuitInfo)
            {
                if (string.IsNullOrEmpty(content.SuitTooltipTerm.Term))
                    _suitTermString = string.Empty;
                else
                    _suitTermString = content.SuitTooltipTerm.Term;
            }

            if (_displaySuitInfo)
            {
                _text.text = $"{_levelNameString}{Environment.NewLine}{_termString}{Environment.NewLine}{_suitLevelNameString}" +
                $"{Environment.NewLine}{_suitTermString}";
                _statusText.text = $"{_systemStatusString}{Environment.NewLine}";
            }
            else
            {
                // The extra terms and suit parts are left out of this layout.
                _text.text = $"{_levelNameString}{_systemStatusString}";
                _statusText.text = string.Empty;
            }
        }

    }
}
