/*
 * At Awake, flattens the inspector Actions groups into a table keyed by the matching comparer,
 * mapping each rescue pod entrance event to its group's action list, and records every event in a
 * list; both are filled before base.Awake runs.
 */
using System.Collections.Generic;
using UnityEngine;
using RG.Lanterix.Scavenge;

namespace RG.Lanterix.Scavenge
{
  public class ActionOnRescuePodEntranceEventMultiple : ActionOnEventMultiple<RescurePodEntrance, EventHubArgument<RescurePodEntranceEvents>, RescurePodEntranceEvents, RescurePodEntranceEventsComparer>
  {
    public List<ActionsMultipleOnRescuePodEntranceEvents> Actions;

    protected override void Awake()
    {
      _dict = new Dictionary<RescurePodEntranceEvents, List<EventAction>>(new RescurePodEntranceEventsComparer());
      _events = new List<RescurePodEntranceEvents>(8);

      foreach (var items in Actions)
      {
        foreach (var item in items.Events)
        {
          // Dictionary.Add throws if the same event is listed twice, whether within one group or
          // across groups.
          _dict.Add(item, items.Actions);
          _events.Add(item);
        }
      }

      base.Awake();
    }
  }
}
