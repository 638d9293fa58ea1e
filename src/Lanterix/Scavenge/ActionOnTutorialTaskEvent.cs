/*
 * Two components that react to tutorial task events. The single-event variant matches events with
 * plain enum equality. The multi-event variant builds a table at Awake that maps each configured
 * event to its group's shared action list, then calls base.Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RG.Lanterix.Scavenge;

namespace RG.Lanterix.Scavenge
{
  public class ActionOnTutorialTaskEvent : ActionOnEvent<ScavengeTutorialTask, EventHubArgument<TutorialTaskEvents>, TutorialTaskEvents>
  {
    protected override bool EventsEqual(TutorialTaskEvents a, TutorialTaskEvents b)
    {
      return a == b;
    }
  }

  /// <summary>
  /// One inspector group: every event in Events maps to this same Actions list.
  /// </summary>
  [Serializable]
  public class ActionsMultipleTutorialTaskEvents
  {
    public List<TutorialTaskEvents> Events;
    public List<EventAction> Actions;
  }

  public class ActionOnTutorialTaskEventMultiple : ActionOnEventMultiple<ScavengeTutorialTask, EventHubArgument<TutorialTaskEvents>, TutorialTaskEvents, TutorialTaskEventsComparer>
  {
    public List<ActionsMultipleTutorialTaskEvents> Actions;

    protected override void Awake()
    {
      _dict = new Dictionary<TutorialTaskEvents, List<EventAction>>(new TutorialTaskEventsComparer());
      _events = new List<TutorialTaskEvents>(8);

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
