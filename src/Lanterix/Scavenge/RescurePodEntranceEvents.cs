/*
 * Pod entrance events: hand clearing, hunt start, timeout, and actor trigger enter and exit.
 */
namespace RG.Lanterix.Scavenge
{
    public enum RescurePodEntranceEvents
    {
        None,
        AboutToClearHands,
        ClearHands,
        TheHuntStarted,
        TimeOut,
        Actor_OnTriggerEnter,
        Actor_OnTriggerExit
    }
}
