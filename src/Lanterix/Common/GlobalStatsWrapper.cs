/*
 * Serializable container for a list of StatsWrapper entries.
 */
using System;
using System.Collections.Generic;

namespace RG.Lanterix.Common
{
    [Serializable]
    internal struct GlobalStatsWrapper
    {
        public List<StatsWrapper> Data;
    }
}
