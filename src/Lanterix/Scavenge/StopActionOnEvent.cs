/*
 * Abstract hub-event handler that, on each event, asks every listed stoppable action to stop. It
 * passes each one fresh args whose Object is the firing actor's GameObject, or null when there is
 * no actor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RG.Lanterix.Scavenge;
using UnityEngine.EventSystems;

namespace RG.Lanterix.Scavenge
{
  public abstract class StopActionOnEvent<T1, T2, T3> : OnEventHandler<T1, T2, T3>
    where T1 : MonoBehaviour, IHaveEventHub<T1, T2, T3>
    where T2 : IEventHubArgument<T3>
  {
    public List<StopableEventAction> Actions;

    protected override void OnEvent(T1 actor, T2 eargs)
    {
      for (int i = 0; i < Actions.Count; i++)
      {
        var action = Actions[i];
        GameObject o = actor != null ? actor.gameObject : null;
        action.InvokeStop(new EventActionArgs() { Object = o });
      }
    }
  }
}
