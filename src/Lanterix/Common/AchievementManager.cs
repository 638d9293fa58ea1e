/*
 * At scene start, marks each achievement linked to a completed goal as achieved. It then
 * reconciles the local flags with Steam in both directions, but only while Steam is initialized
 * and running.
 */
using RG.Lanterix.GoalEditor;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Common
{
    public class AchievementManager : MonoBehaviour
    {
        [SerializeField]
        private List<Achievement> _achievementsList;

        [SerializeField]
        private List<GoalAchievementConnection> _goalAchievementConnections;

        private void Start()
        {
            // Goal propagation runs first, so the Steam pass below already sees achievements that
            // were just earned through goals.
            for (int i = 0; i < _goalAchievementConnections.Count; ++i)
            {
                if (_goalAchievementConnections[i].Goal.IsAchieved)
                {
                    if (!_goalAchievementConnections[i].Achievement.IsAchieved)
                    {
                        _goalAchievementConnections[i].Achievement.SetAsAchieved();
                    }
                }
            }

			if (SteamManager.Initialized && Steamworks.SteamAPI.IsSteamRunning())
			{
				for (int i = 0; i < _achievementsList.Count; ++i)
				{
				    // If the local flag is set but Steam shows the achievement locked, it is
				    // unlocked on Steam. If Steam shows it unlocked but the local flag is clear,
				    // the local flag is set. When both agree, nothing changes.
				    if (_achievementsList[i].IsAchieved && !AchievementsSystem.IsAchievementUnlocked(_achievementsList[i]))
					{
						AchievementsSystem.UnlockAchievement(_achievementsList[i]);
					}
					else if(!_achievementsList[i].IsAchieved && AchievementsSystem.IsAchievementUnlocked(_achievementsList[i]))
					{
						_achievementsList[i].SetAsAchieved();
					}
				}
			}
        }

        /// <summary>
        /// Pairs set in the inspector. A completed Goal causes the paired Achievement to be marked
        /// achieved.
        /// </summary>
        [System.Serializable]
        internal struct GoalAchievementConnection
        {
            public Goal Goal;
            public Achievement Achievement;
        }
    }
}
