/*
 * Clock event kinds: a plain Tick and two exploration ticks, A and B.
 */
namespace RG.Lanterix.Scavenge
{
    public enum ClockEvents
    {
        Tick,
        TickAExploration,
        TickBExploration
    }
}
