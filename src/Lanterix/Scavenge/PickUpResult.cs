/*
 * Pick-up outcome: Success, no item, no free hands, or no crew space.
 */
namespace RG.Lanterix.Scavenge
{
    public enum PickUpResult
    {
        Success,
        NoItemAvailable,
        NoHandsAvailable,
        Crew_norSpaceAvailable
    }
}
