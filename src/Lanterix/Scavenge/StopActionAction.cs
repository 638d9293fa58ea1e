/*
 * Event action that asks each listed stoppable action to stop and passes its own args through, so
 * each action's stop delay applies separately.
 */
using System.Collections.Generic;
using UnityEngine;
using RG.Lanterix.Scavenge;

namespace RG.Lanterix.Scavenge
{
  public class StopActionAction : EventAction
  {
    public List<StopableEventAction> Actions = new List<StopableEventAction>();

    protected override void Act(EventActionArgs args = null)
    {
      for (int i = 0; i < Actions.Count; i++)
      {
        var action = Actions[i];
        action.InvokeStop(args);
      }
    }
  }
}
