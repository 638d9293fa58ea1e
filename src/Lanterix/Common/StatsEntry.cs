using System;
using System.Collections.Generic;
using RG.Lanterix.Survival;

namespace RG.Lanterix.Common
{
    /// <summary>
    /// Base of every per-run stats entry. StatsManager stamps Day and OnPlanet when the entry is
    /// added; the entries are saved as JSON, so the fields stay public.
    /// </summary>
    [Serializable]
    public abstract class StatsEntry
    {
        public int Day;
        public bool OnPlanet;
    }

    [Serializable]
    public class CraftingStatsEntry : StatsEntry
    {
        public EPlannedCraftingAction Action;
        public string CraftedItemId;
        /// <summary>
        /// The item's level when the action finished.
        /// </summary>
        public int CraftedItemLevel;

        public override string ToString() => $"Crafting entry. Day: {Day}, Item: {CraftedItemId}, Action: {Action}, ItemLevel: {CraftedItemLevel}\n";
    }

    [Serializable]
    public class ExpeditionStatsEntry : StatsEntry
    {
        public string DestinationId;
        public string CharacterId;
        public bool IsSuccessful;
        /// <summary>
        /// Ids of the items sent with the character, whether or not they came back.
        /// </summary>
        public List<string> IdsOfItemsTaken;

        public override string ToString() => $"Expedition entry. Day: {Day}, Destination: {DestinationId}, Character: {CharacterId}, Successful: {IsSuccessful}, Items taken: {(IdsOfItemsTaken != null ? string.Join(", ", IdsOfItemsTaken) : string.Empty)}\n";
    }

    [Serializable]
    public class CharacterStatusChangeStatsEntry : StatsEntry
    {
        public string CharacterId;
        public bool IsCaptain;
        public string ChangedStatusId;
        /// <summary>
        /// True when the status was gained, false when it was lost.
        /// </summary>
        public bool StatusGained;

        public override string ToString() => $"Status change entry. Day: {Day}, Character: {CharacterId}, Captain: {IsCaptain}, Status: {ChangedStatusId}, Gained: {StatusGained}\n";
    }

    [Serializable]
    public class AvailableDestinationsChangeStatsEntry : StatsEntry
    {
        /// <summary>
        /// The planet the crew is on; null when the change happened off any planet.
        /// </summary>
        public PlanetDeck Planet;
        /// <summary>
        /// Count of destinations available after the change, not the difference.
        /// </summary>
        public int AvailableDestinations;

        public override string ToString() => $"Available destinations entry. Day: {Day}, Planet: {(Planet != null ? Planet.name : string.Empty)}, Available destinations: {AvailableDestinations}\n";
    }
}
