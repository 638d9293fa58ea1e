/*
 * Scavenge commands: start, pause, unpause and show summary.
 */
namespace RG.Lanterix.Scavenge
{
    public enum ScavangeAction
    {
        START,
        PAUSE,
        UNPAUSE,
        SHOW_SUMMARY
    }
}
