/*
 * Scavenge run summary: soup and item totals, a success flag, a LeftForDead count and the
 * collected item IDs.
 */
namespace RG.Lanterix.Common
{
    using System.Collections.Generic;
    public struct ScavengeEntry
    {
        public int TotalSoups;
        public int TotalItems;
        public bool IsSuccessful;
        public int LeftForDead;
        public List<string> ItemsIds;
    }
}
