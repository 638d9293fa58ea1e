/*
 * Serializable survival snapshot: current day, whether the daily event is resolved, and whether a
 * planet landing happened.
 */
using System;

namespace RG.Lanterix.Survival
{
    [Serializable]
    internal struct SurvivalDataWrapper
    {
        public int CurrentDay;
        public bool DailyEventResolved;
        public bool LandedOnPlanet;
    }
}
