/*
 * End-of-game statistic kinds. Most are counts of things consumed, used, crafted, upgraded,
 * recycled or collected; the others are days survived, yes/no decisions and a Variable entry.
 */
namespace RG.Lanterix.Survival
{
    public enum EndGameStatValueType
    {
        SoupConsumed,
        MedkitsUsed,
        SockPuppetsUsed,
        SuccessfulExpeditions,
        LocationsDiscovered,
        ItemsCollectedOnExpeditions,
        ItemsCrafted,
        ItemsUpgraded,
        ItemsRecycled,
        Variable,
        WaterConsumed,
        DaysSurvived,
        YesDecisions,
        NoDecisions
    }
}
