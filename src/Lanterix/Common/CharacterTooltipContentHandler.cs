/*
 * Builds the rich-text body of a character tooltip: the character's full or short name, then a
 * blank line and one line per visible status, each wrapped in a TextMeshPro color tag.
 * HandleContent is the entry point the tooltip system calls; it passes only character tooltip
 * content on to the private builder, which writes the finished string into the assigned text
 * component. When special handling is on and the character carries the assigned dead status, that
 * single status replaces the whole status list.
 */
using RG.Core;
using RG.Lanterix.Survival;
using System.Text;
using TMPro;
using UnityEngine;
using I2.Loc;

namespace RG.Lanterix.Common
{
    public class CharacterTooltipContentHandler : TooltipContentHandler
    {
        #region Fields
        [SerializeField, Tooltip("Text handler of tooltip.")]
        private TextMeshProUGUI _text;
        [SerializeField, Tooltip("Hex RGB code for color representing positive statuses, like #00FF00")]
        private LocalizedString _positiveColor;
        [SerializeField, Tooltip("Hex RGB code for color representing negative statuses, like #FF0000")]
        private LocalizedString _negativeColor;
        [SerializeField, Tooltip("Hex RGB code for color representing warning statuses, like #FF0000")]
        private LocalizedString _warningColor;
        [SerializeField, Tooltip("The \'dead\' character status. This needs to be set so that if the caracter is dead that will be the only status displayed")]
        private CharacterStatus _deadCharacterStatus;
        [SerializeField]
        private bool _specialHandlingOfDeadCharacterStatus = true;
        [SerializeField]
        private bool _useFullCharacterName = true;
        #endregion

        public override void HandleContent(TooltipContent content)
        {
            // Content of any other type is ignored, leaving the current text unchanged.
            if (content as CharacterTooltipContent)
            {
                HandleCharacterTooltipContent((CharacterTooltipContent)content);
            }
        }

        private void HandleCharacterTooltipContent(CharacterTooltipContent content)
        {
            // With no text component or no character, nothing is written, so the previous tooltip
            // text remains.
            if (_text != null && content.Character != null)
            {
                StringBuilder sb = new StringBuilder();

                if (_useFullCharacterName)
                {
                    sb.AppendLine(content.Character.StaticData.FullName);
                }
                else
                {
                    sb.AppendLine(content.Character.StaticData.Name);
                }

                // Despite its name, this records whether the blank separator line has been written
                // yet; it stays false until the first visible status, so a character with no
                // visible statuses gets no trailing blank line.
                bool isFirstStatus = false;
                if (content.Character.RuntimeData.CurrentStatuses != null)
                {
                    // All three conditions must hold; the dead line is then the only status shown,
                    // even if other visible statuses are present.
                    if (_specialHandlingOfDeadCharacterStatus && _deadCharacterStatus != null && content.Character.RuntimeData.CurrentStatuses.Contains(_deadCharacterStatus))
                    {
                        sb.AppendLine(string.Empty);
                        sb.AppendLine(string.Format("<color={1}>{0}</color>", _deadCharacterStatus.Name, _negativeColor));
                    }
                    else
                    {
                        for (int i = 0; i < content.Character.RuntimeData.CurrentStatuses.Count; i++)
                        {
                            if (content.Character.RuntimeData.CurrentStatuses[i].IsVisibleInUI)
                            {
                                if (!isFirstStatus)
                                {
                                    sb.AppendLine(string.Empty);
                                    isFirstStatus = true;
                                }

                                // A status flagged both positive and negative gets the warning
                                // color, e.g. IsPositive=true and IsNegative=true gives
                                // <color=WARNING>Name</color>; only positive gives the positive
                                // color, only negative the negative color, and neither gives the
                                // bare name with no tag.
                                if (content.Character.RuntimeData.CurrentStatuses[i].IsPositive && content.Character.RuntimeData.CurrentStatuses[i].IsNegative)
                                {
                                    sb.AppendLine(string.Format("<color={1}>{0}</color>", content.Character.RuntimeData.CurrentStatuses[i].Name, _warningColor));
                                }
                                else if (content.Character.RuntimeData.CurrentStatuses[i].IsPositive)
                                {
                                    sb.AppendLine(string.Format("<color={1}>{0}</color>", content.Character.RuntimeData.CurrentStatuses[i].Name, _positiveColor));
                                }
                                else if (content.Character.RuntimeData.CurrentStatuses[i].IsNegative)
                                {
                                    sb.AppendLine(string.Format("<color={1}>{0}</color>", content.Character.RuntimeData.CurrentStatuses[i].Name, _negativeColor));
                                }
                                else
                                {
                                    sb.AppendLine(content.Character.RuntimeData.CurrentStatuses[i].Name);
                                }
                            }
                        }
                    }
                }

                // The whole text is replaced on each call, so no lines carry over from the
                // previous character.
                _text.text = sb.ToString();
            }
        }
    }
}
