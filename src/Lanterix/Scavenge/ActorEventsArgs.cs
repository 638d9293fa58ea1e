namespace RG.Lanterix.Scavenge
{
  /// <summary>
  /// Argument of the events an ActorBrain raises on its hub.
  /// </summary>
  public class ActorEventsArgs : EventHubArgument<ActorEvents>
  {
    public ActorEventsArgs(ActorEvents e) : base(e)
    {
    }
  }
}
