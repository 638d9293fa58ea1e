/*
 * Serializable medal entries, one per goal, that Mission saves as JSON.
 */
using RG.Core.Base;

using System.Collections.Generic;

namespace RG.Lanterix.Survival
{
    [System.Serializable]
    public class MissionRuntimeData
    {
        public List<GoalMedal> Medals;
    }
}
