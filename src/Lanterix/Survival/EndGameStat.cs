/*
 * Describes one stat shown at the end of the game as an editor-made asset: a localized label plus
 * a rule, chosen by _valueType, for producing the value text. StatValue builds that text on each
 * read. It uses either one or two global int variables or counters held by the StatsManager and
 * ExpeditionManager singletons, so those singletons must exist whenever a value type that uses
 * them is read. Nothing is cached, so the string reflects the counters at the moment it is asked
 * for.
 */
using UnityEngine;
using I2.Loc;
using RG.Core.Base;
using RG.Lanterix.EventEditor;
using RG.Lanterix.Common;

namespace RG.Lanterix.Survival
{
    [CreateAssetMenu(menuName = "60 Lanterix!/Missions/New End Game Stat")]
    public class EndGameStat : RGScriptableObject
    {
        [SerializeField]
        private LocalizedString _statName;
        [SerializeField]
        private EndGameStatValueType _valueType;
        [SerializeField]
        private GlobalIntVariable _firstValueVariable;

        /// <summary>
        /// Only read for the Variable value type; when true the value is shown as a pair of numbers
        /// instead of a single number.
        /// </summary>
        [SerializeField]
        private bool _usesSecondValueVariable = false;
        [SerializeField]
        private GlobalIntVariable _secondValueVariable;

        public LocalizedString StatName
        {
            get
            {
                return _statName;
            }
        }

        public GlobalIntVariable FirstValueVariable
        {
            get
            {
                return _firstValueVariable;
            }
        }

        public GlobalIntVariable SecondValueVariable
        {
            get
            {
                return _secondValueVariable;
            }
        }

        public bool UsesSecondValueVariable
        {
            get
            {
                return _usesSecondValueVariable;
            }
        }

        public EndGameStatValueType ValueType
        {
            get
            {
                return _valueType;
            }
        }

        /// <summary>
        /// Read-only text for the stat's value. Pair-style types produce "a/b" and the others a
        /// single integer. A value type not listed in the switch yields an empty string.
        /// </summary>
        public string StatValue
        {
            get
            {
                switch (_valueType)
                {
                    case EndGameStatValueType.Variable:
                        // A missing variable counts as 0 rather than failing: a first variable of
                        // 3 with no second variable gives "3/0", and with both set to 3 and 10 it
                        // gives "3/10".
                        if (UsesSecondValueVariable)
                        {
                            return $"{(FirstValueVariable != null ? _firstValueVariable.Value : 0)}/{(_secondValueVariable != null ? _secondValueVariable.Value : 0)}";
                        }
                        else
                        {
                            return (FirstValueVariable != null ? _firstValueVariable.Value : 0).ToString();
                        }
                    case EndGameStatValueType.SuccessfulExpeditions:
                        // Shown as successful count over total count, so 4 successful expeditions
                        // out of 6 gives "4/6".
                        return $"{StatsManager.Instance.GetSuccessfulExpeditionCountStat()}/{StatsManager.Instance.GetExpeditionCountStat()}";
                    case EndGameStatValueType.SoupConsumed:
                        return StatsManager.Instance.GetSoupConsumedStat().ToString();
                    case EndGameStatValueType.WaterConsumed:
                        return StatsManager.Instance.GetWaterConsumedStat().ToString();
                    case EndGameStatValueType.MedkitsUsed:
                        return StatsManager.Instance.GetMedkitsUsedStat().ToString();
                    case EndGameStatValueType.SockPuppetsUsed:
                        return StatsManager.Instance.GetSockPuppetsUsedStat().ToString();
                    case EndGameStatValueType.ItemsCollectedOnExpeditions:
                        return StatsManager.Instance.GetItemsCollectedOnExpeditionsCountStat().ToString();
                    case EndGameStatValueType.ItemsCrafted:
                        return StatsManager.Instance.GetItemsCraftedCountStat().ToString();
                    case EndGameStatValueType.ItemsUpgraded:
                        return StatsManager.Instance.GetItemsUpgradedCountStat().ToString();
                    case EndGameStatValueType.ItemsRecycled:
                        return StatsManager.Instance.GetItemsRecycledCountStat().ToString();
                    case EndGameStatValueType.LocationsDiscovered:
                        // The total is the current planet's destination count, or 0 when no planet
                        // is set; GetPlanet is called twice, once for the null test and once for
                        // the count.
                        int totalPlanetDestinations = ExpeditionManager.Instance.GetPlanet() == null ? 0 : ExpeditionManager.Instance.GetPlanet().Destinations.Count;
                        // The discovered count is the AvailableDestinations of the final entry in
                        // AvailableDestinationsStatsEntries, or 0 when that list is empty. For
                        // example, entries with 2, 5 and 7 destinations on a planet with 12
                        // destinations give "7/12".
                        int discoveredPlanetDestinations = StatsManager.Instance.AvailableDestinationsStatsEntries.Count > 0 ?
                        StatsManager.Instance.AvailableDestinationsStatsEntries[StatsManager.Instance.AvailableDestinationsStatsEntries.Count - 1].AvailableDestinations : 0;
                        return $"{discoveredPlanetDestinations}/{totalPlanetDestinations}";
                    case EndGameStatValueType.DaysSurvived:
                        return StatsManager.Instance.GetDaysSurvivedStat().ToString();
                    case EndGameStatValueType.YesDecisions:
                        return StatsManager.Instance.GetYesDecisionCountStat().ToString();
                    case EndGameStatValueType.NoDecisions:
                        return StatsManager.Instance.GetNoDecisionCountStat().ToString();
                    default:
                        return string.Empty;
                }
            }
        }
    }

}
