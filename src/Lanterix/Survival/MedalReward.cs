/*
 * Pairs a goal with its medal; a null Medal is skipped in counts.
 */
using System;
using RG.Lanterix.GoalEditor;

namespace RG.Lanterix.Survival
{
    [Serializable]
    public class MedalReward
    {
        public bool DisplayTextBold;
        public Goal Goal;
        public Medal Medal;
    }

}
