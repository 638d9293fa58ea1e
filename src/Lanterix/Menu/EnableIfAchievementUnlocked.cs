/*
 * Hides its own GameObject whenever it is enabled while the given achievement is not yet achieved.
 */
using RG.Lanterix.Common;
using UnityEngine;

namespace RG.Lanterix.Menu {
    public class EnableIfAchievementUnlocked : MonoBehaviour {
        public Achievement achievement;

        private void OnEnable() {
            if (!achievement.IsAchieved)
                gameObject.SetActive(false);
        }
    }
}
