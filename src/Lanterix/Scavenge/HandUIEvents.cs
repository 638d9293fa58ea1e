/*
 * Hand UI events: clear and set, each with an about-to step, plus show and two pick-up failures.
 */
namespace RG.Lanterix.Scavenge
{
    public enum HandUIEvents
    {
        None,
        AboutToClearHands,
        ClearHands,
        AboutToSetHands,
        SetHands,
        Show,
        PickUpFail_NotEnoughHands,
        PickUpFail_NoItemAvailable
    }
}
