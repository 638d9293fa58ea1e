/*
 * Fills one tooltip label from whichever content type it receives. HandleContent picks an overload
 * by testing the content's type. Each overload builds a string of a first part (a label, a
 * character name or an item name), a newline, then an optional extra term that is empty when its
 * source is missing. _termString and _reasonString are scratch fields shared by the overloads and
 * overwritten on each call. Two overloads read live UI state, the reactivate toggle and the
 * confirm button, so the text reflects whether those controls are interactable when the tooltip is
 * filled.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using RG.Lanterix.Survival;

namespace RG.Lanterix.Common
{
    public class ExpeditionUITooltipContentHandler : TooltipContentHandler
    {
        [Tooltip("Text handler of tooltip.")]
        [SerializeField]
        private TextMeshProUGUI _text;

        [Tooltip("Panel confirm button.")]
        [SerializeField]
        private Button _confirmButton;

        [Tooltip("Screen confirm toggle.")]
        [SerializeField]
        private Toggle _reactivateToogle;

        /// <summary>
        /// Scratch value for the optional second part; every overload assigns it before formatting.
        /// </summary>
        private string _termString;
        /// <summary>
        /// Only the character overload uses this; it holds the status or death reason appended
        /// after _termString.
        /// </summary>
        private string _reasonString;

        /// <summary>
        /// Checks run in order and the first type that matches wins; an as-cast to a non-matching
        /// type yields null, which tests false. Content of none of these five types leaves the
        /// label unchanged.
        /// </summary>
        public override void HandleContent(TooltipContent content)
        {
            if (content as TextTooltipContent)
            {
                HandleItemTooltipContent((TextTooltipContent)content);
            }
            else if (content as UIButtonTooltipContent)
            {
                HandleItemTooltipContent((UIButtonTooltipContent)content);
            }
            else if (content as ExpeditionCharacterUITooltipContent)
            {
                HandleItemTooltipContent((ExpeditionCharacterUITooltipContent)content);
            }
            else if (content as ExpeditionItemUITooltipContent)
            {
                HandleItemTooltipContent((ExpeditionItemUITooltipContent)content);
            }
            else if (content as ExpeditionButtonUITooltipContent)
            {
                HandleItemTooltipContent((ExpeditionButtonUITooltipContent)content);
            }
        }

        private void HandleItemTooltipContent(TextTooltipContent content)
        {
            // A null or empty term gives an empty second part, so the text ends right after the
            // newline.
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

        private void HandleItemTooltipContent(UIButtonTooltipContent content)
        {
            string termInTooltip = string.Empty;

            // The choice depends on the reactivate toggle's interactable flag, not on anything
            // stored in the content.
            if(_reactivateToogle.interactable)
            {
                termInTooltip = content.ActiveButtonTerm;
            }
            else
            {
                termInTooltip = content.InactiveButtonTerm;
            }

            if (string.IsNullOrEmpty(content.ButtonUITooltipTerm.Term))
            {
                _termString = string.Empty;
            }
            else
            {
                _termString = content.ButtonUITooltipTerm.Term;
            }

            _text.text = string.Format("{0}{1}{2}", termInTooltip, Environment.NewLine, _termString);
        }

        private void HandleItemTooltipContent(ExpeditionCharacterUITooltipContent content)
        {
            // Characters without a status that blocks expeditions get their name plus the regular
            // term; the else branch shows a reason instead.
            if (!content.CharacterSlot.Character.RuntimeData.HasStatusPreventingGoingOnExpeditions())
            {
                if (content.RegularTooltipTerm.IsNullOrEmpty())
                {
                    _termString = string.Empty;
                }
                else
                {
                    _termString = content.RegularTooltipTerm.ToString();
                }

                _text.text = string.Format("{0}{1}{2}", content.CharacterSlot.Character.StaticData.FullName, Environment.NewLine, _termString);
            }
            else
            {
                _reasonString = string.Empty;
                _termString = string.Empty;

                // Every pair is checked with no break, so when several statuses match, the last
                // matching pair's term wins; for pairs [A, B] with both statuses present, B's term
                // is shown.
                for (int i = 0; i < content.TermPairs.Count; i++)
                {
                    if (content.CharacterSlot.Character.RuntimeData.HasStatus(content.TermPairs[i].Status.Id))
                    {
                        _reasonString = content.TermPairs[i].Term.ToString();
                    }
                }


                // Death overrides any status reason, but only when a dead term exists and is
                // non-empty; otherwise the status reason found above stays.
                if (!content.CharacterSlot.Character.RuntimeData.IsAlive() && (string)content.DeadTooltipTerm != null)
                {
                    if (!content.DeadTooltipTerm.IsNullOrEmpty())
                    {
                        _reasonString = content.DeadTooltipTerm.ToString();
                    }
                }

                // _termString is reset in this branch, so it holds no value from the
                // previous tooltip shown.
                _text.text = string.Format("{0}{1}{2}{3}",  content.CharacterSlot.Character.StaticData.FullName, Environment.NewLine, _termString, _reasonString);
            }
        }

        private void HandleItemTooltipContent(ExpeditionItemUITooltipContent content)
        {
            // A negative index is treated as an empty slot.
            int index = content.ItemSlot.CurrentItemIndex;
            string termInTooltip = string.Empty;

            if (index >= 0)
            {
                termInTooltip = content.ItemList.Items[index].BaseStaticData.Name;
                // This writes the item's description into the content's own term object, so the
                // content keeps that value after the tooltip is shown.
                content.ExpeditionItemUITooltipTerm.Term = content.ItemList.Items[index].BaseStaticData.ExpeditionDescription;
            }
            else
            {
                termInTooltip = content.NoItem;
                // Clearing the term here stops a description written for an earlier item from
                // showing for an empty slot.
                content.ExpeditionItemUITooltipTerm.Term = string.Empty;
            }

            if (string.IsNullOrEmpty(content.ExpeditionItemUITooltipTerm.Term))
            {
                _termString = string.Empty;
            }
            else
            {
                _termString = content.ExpeditionItemUITooltipTerm.Term;
            }

            _text.text = string.Format("{0}{1}{2}", termInTooltip, Environment.NewLine, _termString);
        }

        private void HandleItemTooltipContent(ExpeditionButtonUITooltipContent content)
        {
            string termInTooltip = string.Empty;

            // Cases by panel status and button state: interactable outside LOCKED and EQUIPMENT
            // gives the active label; not interactable in LOCKED, DESTINATION or CHARACTER gives
            // the matching hint; interactable in EQUIPMENT gives the send label. Any other
            // combination, such as interactable while LOCKED, leaves the first part empty.
            if (_confirmButton.interactable && content.ExpeditionPanel.GetPanelStatus() != RepairedExpeditionPanelController.EExpeditionPanels.LOCKED && content.ExpeditionPanel.GetPanelStatus() != RepairedExpeditionPanelController.EExpeditionPanels.EQUIPMENT)
            {
                termInTooltip = content.ActiveConfirmButton;
            }
            else if (!_confirmButton.interactable && content.ExpeditionPanel.GetPanelStatus() == RepairedExpeditionPanelController.EExpeditionPanels.LOCKED)
            {
                termInTooltip = content.Locked;
            }
            else if (!_confirmButton.interactable && content.ExpeditionPanel.GetPanelStatus() == RepairedExpeditionPanelController.EExpeditionPanels.DESTINATION)
            {
                termInTooltip = content.ChooseDestiantion;
            }
            else if (!_confirmButton.interactable && content.ExpeditionPanel.GetPanelStatus() == RepairedExpeditionPanelController.EExpeditionPanels.CHARACTER)
            {
                termInTooltip = content.ChooseCharacter;
            }
            else if (_confirmButton.interactable && content.ExpeditionPanel.GetPanelStatus() == RepairedExpeditionPanelController.EExpeditionPanels.EQUIPMENT)
            {
                termInTooltip = content.SendExpedition;
            }

            if (string.IsNullOrEmpty(content.ExpeditionButtonUITooltipTerm.Term))
            {
                _termString = string.Empty;
            }
            else
            {
                _termString = content.ExpeditionButtonUITooltipTerm.Term;
            }

            _text.text = string.Format("{0}{1}{2}", termInTooltip, Environment.NewLine, _termString);
        }
    }
}
