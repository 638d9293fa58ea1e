/*
 * Asset that holds a serialized list of Achievement assets and exposes it by reference, so callers
 * can change its contents.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Common
{
    [CreateAssetMenu(menuName = "60 Lanterix!/Goal Editor/Achievement List", fileName = "New Achievement List")]
    public class AchievementList : ScriptableObject
    {
        [SerializeField]
        private List<Achievement> _achievements = new List<Achievement>();

        public List<Achievement> Achievements
        {
            get
            {
                return _achievements;
            }
        }
    }
}
