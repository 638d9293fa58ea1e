/*
 * Medal asset that holds only the sprites used to draw it: a white icon, two menu icons for the
 * not-achieved and normal states, and two ending icons for not achieved and achieved now.
 */
using RG.Core.Base;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    /// <summary>
    /// Missions count medals by asset name, not by reference, so two Medal assets that share a name
    /// are tallied together.
    /// </summary>
    [CreateAssetMenu(menuName = "60 Lanterix!/Missions/New Medal")]
    public class Medal : RGScriptableObject
    {
        [SerializeField]
        private Sprite _iconWhite;
        [SerializeField]
        private Sprite _menuIconNotAchieved;
        [SerializeField]
        private Sprite _menuIconNormal;
        [SerializeField]
        private Sprite _endingIconNotAchieved;
        [SerializeField]
        private Sprite _endingIconAchievedNow;

        public Sprite IconWhite
        {
            get
            {
                return _iconWhite;
            }
        }

        public Sprite MenuIconNotAchieved
        {
            get
            {
                return _menuIconNotAchieved;
            }
        }

        public Sprite MenuIconNormal
        {
            get
            {
                return _menuIconNormal;
            }
        }

        public Sprite EndingIconNotAchieved
        {
            get
            {
                return _endingIconNotAchieved;
            }
        }

        public Sprite EndingIconAchievedNow
        {
            get
            {
                return _endingIconAchievedNow;
            }
        }
    }

}
