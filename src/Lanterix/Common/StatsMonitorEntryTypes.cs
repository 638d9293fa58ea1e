/*
 * Serializable record types derived from StatsEntry, each capturing one kind of gameplay
 * statistic: ship system upgrades, events, attribute tests, need changes, rationing, collected
 * items and yes/no decisions. Each type adds public fields for its own data and overrides ToString
 * to give a readable one-line summary that starts with the inherited Day value.
 */
using System;
using RG.Lanterix.Survival;

namespace RG.Lanterix.Common
{
    [Serializable]
    public class ShipSystemUpgradeStatsEntry : StatsEntry
    {
        public string ShipSystemId;
        /// <summary>
        /// Crafting action recorded for the system, using the planned-action enum from the Survival
        /// namespace.
        /// </summary>
        public EPlannedCraftingAction Action;
        /// <summary>
        /// Level of the ship system recorded with this entry.
        /// </summary>
        public int SystemLevel;

        /// <summary>
        /// The trailing newline keeps entries apart when several summaries are joined into one
        /// string.
        /// </summary>
        public override string ToString() => $"System upgrade entry. Day: {Day}, System: {ShipSystemId}, Action: {Action}, SystemLevel: {SystemLevel}\n";
    }

    [Serializable]
    public class EventStatsEntry : StatsEntry
    {
        public string EventId;

        public override string ToString() => $"Event entry. Day: {Day},";
    }

    [Serializable]
    public class TestStatsEntry : StatsEntry
    {
        public bool IsPassed;
        public bool IsCrewTest;
        public bool IsCaptain;
        public string TestedAttributeId;
        public string TestedCharacterId;

        public override string ToString() => $"Test entry. Day: {Day}, Passed: {IsPassed}, CrewTest: {IsCrewTest}, Captain: {IsCaptain}, Tested attribute: {TestedAttributeId}, Tested character: {TestedCharacterId}\n";
    }

    [Serializable]
    public class NeedStatsEntry : StatsEntry
    {
        /// <summary>
        /// The summary labels this as the new value, so it holds the need's value after the change.
        /// </summary>
        public float Value;
        public string CharacterId;
        public string NeedId;

        public override string ToString() => $"Need entry. Day: {Day}, Character: {CharacterId}, Need: {NeedId}, New Value: {Value}\n";
    }

    [Serializable]
    public class RationingStatsEntry : StatsEntry
    {
        public string ItemId;
        public string CharacterId;

        public override string ToString() => $"Rationing entry. Day: {Day}, Character: {CharacterId}, Item rationed: {ItemId}\n";
    }

    [Serializable]
    public class ItemCollectedStatsEntry : StatsEntry
    {
        public string ItemId;
        /// <summary>
        /// True when the item came from an expedition.
        /// </summary>
        public bool FromExpedition;

        public override string ToString() => $"Item collected entry. Day: {Day}, Item: {ItemId}, From Expedition: {FromExpedition}\n";
    }

    [Serializable]
    public class YesNoDecisionStatsEntry : StatsEntry
    {
        /// <summary>
        /// True for a yes answer and false for a no answer.
        /// </summary>
        public bool YesDecision;

        public override string ToString() => $"YesNoDecision collected entry. Day: {Day}, yes decision: {YesDecision}\n";
    }
}
