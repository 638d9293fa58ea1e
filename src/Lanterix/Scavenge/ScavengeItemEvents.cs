/*
 * Item events: pick-up success, pick-up failure for lack of hands, and about-to-pick-up.
 */
namespace RG.Lanterix.Scavenge
{
    public enum ScavengeItemEvents
    {
        None,
        PickUpSuccess,
        PickUpFail_NotEnoughHands,
        AboutToPickUp
    }
}
