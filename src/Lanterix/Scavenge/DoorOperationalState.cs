/*
 * Door condition: Working (the default), Damaged or NonWorking.
 */
namespace RG.Lanterix.Scavenge
{
    public enum DoorOperationalState
    {
        Working,
        Damaged,
        NonWorking
    }
}
