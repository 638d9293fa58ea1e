/*
 * Starlog panels: REPORT, GOALS, CREW and STATS. REPORT is the default.
 */
namespace RG.Lanterix.Survival
{
    public enum EStarlogPanelType
    {
        REPORT,
        GOALS,
        CREW,
        STATS
    };
}
