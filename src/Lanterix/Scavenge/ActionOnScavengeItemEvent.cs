/*
 * Two components that react to scavenge item events. The single-event variant matches events with
 * plain enum equality. The multi-event variant builds a table at Awake that maps each configured
 * event to its group's shared action list, then calls base.Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RG.Lanterix.Scavenge;

namespace RG.Lanterix.Scavenge
{
  public class ActionOnScavengeItemEvent : ActionOnEvent<ScavengeItem, EventHubArgument<ScavengeItemEvents>, ScavengeItemEvents>
  {
    protected override bool EventsEqual(ScavengeItemEvents a, ScavengeItemEvents b)
    {
      return a == b;
    }
  }

  /// <summary>
  /// One inspector group: every event in Events maps to this same Actions list.
  /// </summary>
  [Serializable]
  public class ActionsMultipleScavengeItemEvents
  {
    public List<ScavengeItemEvents> Events;
    public List<EventAction> Actions;
  }

  public class ActionOnScavengeItemEventMultiple : ActionOnEventMultiple<ScavengeItem, EventHubArgument<ScavengeItemEvents>, ScavengeItemEvents, ScavengeItemEventsComparer>
  {
    public List<ActionsMultipleScavengeItemEvents> Actions;

    protected override void Awake()
    {
      _dict = new Dictionary<ScavengeItemEvents, List<EventAction>>(new ScavengeItemEventsComparer());
      _events = new List<ScavengeItemEvents>(8);

      foreach (var items in Actions)
      {
        foreach (var item in items.Events)
        {
          // Dictionary.Add throws if this event already appeared in an earlier group or earlier in
          // this one.
          _dict.Add(item, items.Actions);
          _events.Add(item);
        }
      }

      base.Awake();
    }
  }
}
