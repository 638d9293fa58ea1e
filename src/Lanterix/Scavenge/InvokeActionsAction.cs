/*
 * Event action that invokes every listed action in order with the same args, gated by one Chance
 * roll per call; an empty list logs an error.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RG.Lanterix.Scavenge;

namespace RG.Lanterix.Scavenge
{
  public class InvokeActionsAction : EventAction
  {
    public List<EventAction> Actions;
    [Range(0, 1)]
    public float Chance = 1;

    protected override void Act(EventActionArgs args = null)
    {
      if (Actions.Count == 0)
      {
        Debug.LogError("No actions defined.");
        return;
      }


      // The float roll is at most 1, so a Chance of 1 always passes.
      if (Chance >= UnityEngine.Random.Range(0f, 1f))
      {
        for (int i = 0; i < Actions.Count; i++)
        {
          Actions[i].Invoke(args);
        }
      }

    }
  }
}
