/*
 * Saved medal state for one goal, matched to goals by GoalName.
 */
using System;

namespace RG.Lanterix.Survival
{
    [Serializable]
    public class GoalMedal
    {
        public string GoalName;
        public bool IsAchieved;
        public bool PreviouslyAchieved;
    }

}
