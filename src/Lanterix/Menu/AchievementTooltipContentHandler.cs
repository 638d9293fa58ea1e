/*
 * Writes an achievement's title in yellow rich text, a newline, then its description; content of
 * other types leaves the label unchanged.
 */
using RG.Lanterix.Common;
using TMPro;
using UnityEngine;

namespace RG.Lanterix.Menu
{
    public class AchievementTooltipContentHandler : RG.Lanterix.Common.TooltipContentHandler
    {
        [SerializeField]
        private TextMeshProUGUI _text;

        public override void HandleContent(RG.Lanterix.Common.TooltipContent content)
        {
            AchievementTooltipContent t = content as AchievementTooltipContent;

            if ( t != null )
            {
                // Title A and description B give A wrapped in a yellow color tag, a newline, then
                // B.
                string toSet = string.Format("<color=#FFFF00>{0}</color>\n{1}", t.achievement.title, t.achievement.description);
                _text.text = toSet;
            }
        }
    }
}
