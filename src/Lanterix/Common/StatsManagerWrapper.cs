/*
 * Serializable snapshot of stats entries, kept as one typed list per category, such as character
 * status changes, expeditions, events, upgrades, crafting, tests, needs, rationing, item
 * collection, destinations and yes/no decisions.
 */
using System;
using System.Collections.Generic;

namespace RG.Lanterix.Common
{
    /// <summary>
    /// This is a struct, so copying it copies the list references, and the copies share the same
    /// list objects.
    /// </summary>
    [Serializable]
    internal struct StatsManagerWrapper
    {
        public List<CharacterStatusChangeStatsEntry> CharacterStatusChangeStatsEntries;
        public List<ExpeditionStatsEntry> ExpeditionStatsEntries;
        public List<EventStatsEntry> EventStatsEntries;
        public List<ShipSystemUpgradeStatsEntry> SystemUpgradeStatsEntries;
        public List<CraftingStatsEntry> CraftingStatsEntries;
        public List<TestStatsEntry> TestStatsEntries;
        public List<NeedStatsEntry> NeedStatsEntries;
        public List<RationingStatsEntry> RationingStatsEntries;
        public List<ItemCollectedStatsEntry> ItemCollectedStatsEntries;
        public List<AvailableDestinationsChangeStatsEntry> AvailableDestinationsChangeStatsEntries;
        public List<YesNoDecisionStatsEntry> YesNoDecisionStatsEntries;
    }
}
