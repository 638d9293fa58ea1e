/*
 * Scavenge actor events: pick-up attempts and their outcomes, pod drop-off, pod entrance triggers,
 * the start of the hunt, full hands, furniture collision and lack of crew space.
 */
namespace RG.Lanterix.Scavenge
{
    public enum ActorEvents
    {
        None,
        PickUpTry,
        PickUpSuccess,
        PickUpFail_NoItemAvailable,
        PickUpFail_NotEnoughHands,
        DropItemsToPod,
        AboutToDropItemsToPod,
        RescurePodEntrance_OnTriggerEnter,
        RescurePodEntrance_OnTriggerExit,
        StartedTheHunt,
        HandFull,
        FurnitureCollision,
        Crew_NoSpaceLeft
    }
}
