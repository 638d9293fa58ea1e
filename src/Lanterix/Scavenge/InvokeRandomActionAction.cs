/*
 * Event action that invokes one listed action per call, either a random one or the first. With
 * RemoveAfterUse the chosen action leaves the list, so without PickRandom successive calls run the
 * list once in order and then log an error.
 */
using System.Collections.Generic;
using UnityEngine;
using RG.Lanterix.Scavenge;

namespace RG.Lanterix.Scavenge
{
  public class InvokeRandomActionAction : EventAction
  {
    public List<EventAction> Actions;
    public bool RemoveAfterUse;
    public bool PickRandom;

    protected override void Act(EventActionArgs args = null)
    {
      if (Actions.Count == 0)
      {
        Debug.LogError("No actions defined.");
        return;
      }

      EventAction action = null;
      if (PickRandom)
      {
        action = Actions.RandomElement();
      }
      else
      {
        action = Actions[0];
      }

      if (RemoveAfterUse)
      {
        Actions.Remove(action);
      }

      action.Invoke(args);
    }
  }
}
