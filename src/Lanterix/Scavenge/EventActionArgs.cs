using UnityEngine;

namespace RG.Lanterix.Scavenge
{
  /// <summary>
  /// What an EventAction acts on: the actor that raised the event, the other actor it names, and
  /// the object it happened on. Any of them may be null.
  /// </summary>
  public class EventActionArgs
  {
    public IActorBrain Actor;
    public IActorBrain Target;
    public GameObject Object;
  }
}
