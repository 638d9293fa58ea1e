using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
  /// <summary>
  /// Runs its actions when the actor raises the event, after the handler's delay and filter.
  /// </summary>
  public abstract class ActionOnEvent<T1, T2, T3> : OnEventHandler<T1, T2, T3>
    where T1 : MonoBehaviour, IHaveEventHub<T1, T2, T3>
    where T2 : IEventHubArgument<T3>
  {
    public List<EventAction> Actions;

    /// <summary>
    /// The actions get the sender as Actor and Object and the event's other actor as Target. Null
    /// entries are logged and skipped.
    /// </summary>
    protected override void OnEvent(T1 actor, T2 eargs)
    {
      for (int i = 0; i < Actions.Count; ++i)
      {
        EventAction action = Actions[i];
        if (action == null)
        {
          Debug.LogErrorFormat("Action is null in ActionOnEvent: {0}.", gameObject.name);
          continue;
        }

        action.Invoke(new EventActionArgs
        {
          Actor = actor,
          Target = eargs != null ? eargs.OtherActor : null,
          Object = actor != null ? actor.gameObject : null
        });
      }
    }
  }
}
