/*
 * Tooltip source for an achievement: at Start it shows the icon and enables the selectable only
 * for achieved entries, and IsValid rejects missing or unachieved ones.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Menu
{
    public class AchievementTooltipContent : RG.Lanterix.Common.TooltipContent
    {
        public RG.Lanterix.Common.Achievement achievement;

        [SerializeField]
        private Image icon;

        [SerializeField]
        private Selectable selectable;

        private void Start()
        {
            if ( achievement.IsAchieved )
            {
                icon.enabled = true;
                icon.sprite = achievement.icon;
                selectable.enabled = true;
            }
            else
            {
                icon.enabled = false;
                selectable.enabled = false;
            }
        }

        public override bool IsValid()
        {
            return achievement != null && achievement.IsAchieved;
        }
    }
}
