namespace RG.Lanterix.Scavenge
{
  /// <summary>
  /// Executes a collection of actions when an actor raises a matching event on its hub; the actor
  /// reaches the actions as their Actor.
  /// </summary>
  public class ActionOnActorEvent : ActionOnEvent<ActorBrain, ActorEventsArgs, ActorEvents>
  {
    protected override bool EventsEqual(ActorEvents a, ActorEvents b)
    {
      return a == b;
    }
  }
}
