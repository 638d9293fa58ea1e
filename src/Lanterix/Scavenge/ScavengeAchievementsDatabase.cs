/*
 * Checks the four scavenge achievements against counts supplied by gameplay code. Each check
 * returns early once its achievement is achieved. DontPanic and AllSeats unlock outright.
 * HandsFull and SoupOdyssey report progress toward fixed targets.
 */
using RG.Lanterix.Common;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
    [CreateAssetMenu(fileName = "ScavengeAchievementsDatabase", menuName = "Scavenge/ScavengeAchievementsDatabase")]
    public class ScavengeAchievementsDatabase : ScriptableObject
    {
        public ScavangeItemsDatabase ScavangeItemsDatabase = null;

        public Achievement DontPanic;
        public Achievement SoupOdyssey;
        public Achievement HandsFull;
        public Achievement AllSeats;

        /// <summary>
        /// There is no condition here. The first call made before the achievement is achieved
        /// unlocks it.
        /// </summary>
        public void CheckDontPanic()
        {
            if (DontPanic.IsAchieved)
            {
                return;
            }

            AchievementsSystem.UnlockAchievement(DontPanic);
        }

        public void CheckAllSeatsTaken(int crewNumber)
        {
            if (AllSeats.IsAchieved)
            {
                return;
            }

            // Unlocks at four or more crew. For example, 4 unlocks it and 3 does nothing.
            if (crewNumber >= 4)
            {
                AchievementsSystem.UnlockAchievement(AllSeats);
            }
        }

        public void CheckHandsFull(int itemsCount)
        {
            if(HandsFull.IsAchieved)
            {
                return;
            }

            // Reports itemsCount as progress toward a target of 12.
            AchievementsSystem.ProgressAchievement(HandsFull, itemsCount, 12);
        }

        internal void CheckSoupOdyssey(int scavengedSoups)
        {
            if (SoupOdyssey.IsAchieved)
            {
                return;
            }

            // Reports the soup count toward a target of 111.
            // ScavangeItemsDatabase.TotalSoupsGathered provides an int count of that kind.
            AchievementsSystem.ProgressAchievement(SoupOdyssey, scavengedSoups, 111);
        }
    }
}
