using System;
using System.Collections.Generic;

namespace RG.Lanterix.Survival
{
    /// <summary>
    /// Self contained class that holds information about given crafting operation.
    /// Created to allow to eg. create dynamic crafting operations for FE (eg. salvage derelict).
    /// </summary>
    [Serializable]
    public class CraftingOperation
    {
        public List<GameResource> Resources;
        public bool AvailableOnlyOnRequiredSystemLevel;
        /// <summary>
        /// Both default to 1, a one-day job.
        /// </summary>
        public int MinDays = 1;
        public int MaxDays = 1;
        public int RequiredSystemLevel = 1;
    }
}
