/*
 * Static helpers that unlock achievements, report progress and query unlock state on Steam. Each
 * Steamworks call is guarded by SteamManager.Initialized and SteamAPI.IsSteamRunning. The local
 * Achievement flag is still updated when Steam is unavailable.
 */
using UnityEngine;

namespace RG.Lanterix.Common
{
    public class AchievementsSystem
    {
        /// <summary>
        /// Sets the achievement on Steam, commits it with StoreStats, reads the state back for the
        /// log and then marks the asset achieved whether or not Steam was reachable.
        /// </summary>
        public static void UnlockAchievement(Achievement achievement)
        {
            if (SteamManager.Initialized && Steamworks.SteamAPI.IsSteamRunning())
            {
				Steamworks.SteamUserStats.SetAchievement(achievement.SteamId);
				Steamworks.SteamUserStats.StoreStats();

                bool achievementUnlocked = false;
				Steamworks.SteamUserStats.GetAchievement (achievement.SteamId, out achievementUnlocked);

				Debug.LogFormat ("Achievement Unlocked! Achievement already achieved?: {0}", achievementUnlocked);
			}
			achievement.SetAsAchieved ();
        }

		public static void ProgressAchievement(Achievement achievement, int val, int max)
		{
			SteamProgressAchievement (achievement, val, max);
		}

		static void SteamProgressAchievement(Achievement achievement, int val, int max)
		{
            // The value shown is capped at max, so val 12 and max 10 report 10 of 10.
            int value = Mathf.Min (val, max);

			if (SteamManager.Initialized && Steamworks.SteamAPI.IsSteamRunning())
			{
				Steamworks.SteamUserStats.IndicateAchievementProgress (achievement.SteamId, System.Convert.ToUInt32(value), System.Convert.ToUInt32(max));
			}

			// Uses the uncapped val, so any val equal to or above max unlocks the achievement.
			if (val >= max)
			{
				if (SteamManager.Initialized && Steamworks.SteamAPI.IsSteamRunning())
				{
					Steamworks.SteamUserStats.SetAchievement (achievement.SteamId);
				}
				achievement.SetAsAchieved ();
			}

			// A single StoreStats call at the end commits both the progress indication and any
			// SetAchievement made above.
			if (SteamManager.Initialized && Steamworks.SteamAPI.IsSteamRunning())
			{
				Steamworks.SteamUserStats.StoreStats ();
			}
		}

		/// <summary>
		/// Returns false when Steam is unavailable, so every achievement then reads as locked.
		/// </summary>
		public static bool IsAchievementUnlocked(Achievement achievement)
		{
			bool bUnlocked = false;

			if (SteamManager.Initialized && Steamworks.SteamAPI.IsSteamRunning ()) {

				Steamworks.SteamUserStats.GetAchievement (achievement.SteamId, out bUnlocked);
			}

			return bUnlocked;
		}
    }
}
