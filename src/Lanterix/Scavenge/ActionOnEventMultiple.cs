using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
  /// <summary>
  /// Runs, for each event the actor raises, the action list that _dict maps it to. Subclasses fill
  /// _dict and _events in Awake before calling this Awake.
  /// </summary>
  public abstract class ActionOnEventMultiple<T1, T2, T3, TComparer> : OnEventHandler<T1, T2, T3>
    where T1 : MonoBehaviour, IHaveEventHub<T1, T2, T3>
    where T2 : IEventHubArgument<T3>
    where TComparer : struct, IEqualityComparer<T3>
  {
    protected Dictionary<T3, List<EventAction>> _dict;
    protected List<T3> _events;

    private bool _subscribedToEvents;

    protected override void Awake()
    {
      base.Awake();
      SubscribeToEvents();
    }

    protected override void Start()
    {
      base.Start();
      SubscribeToEvents();
    }

    /// <summary>
    /// The base handler listens to the Event key only; once the actor is known, the same filter is
    /// added once for every other listed event. OnDestroy removes it from all of them.
    /// </summary>
    private void SubscribeToEvents()
    {
      if (_subscribedToEvents || _actor == null)
      {
        return;
      }

      _subscribedToEvents = true;
      TComparer comparer = default(TComparer);

      for (int i = 0; i < _events.Count; i++)
      {
        if (comparer.Equals(_events[i], Event) == false)
        {
          _actor.EventHub.Add(OnEventFilter, _events[i]);
        }
      }
    }

    protected override bool EventsEqual(T3 a, T3 b)
    {
      return _dict.ContainsKey(b);
    }

    /// <summary>
    /// Like ActionOnEvent, with the actions that the raised event maps to.
    /// </summary>
    protected override void OnEvent(T1 actor, T2 eargs)
    {
      List<EventAction> actions;
      if (eargs == null || _dict.TryGetValue(eargs.Event, out actions) == false)
      {
        return;
      }

      for (int i = 0; i < actions.Count; ++i)
      {
        EventAction action = actions[i];
        if (action == null)
        {
          Debug.LogErrorFormat("Action is null in ActionOnEventMultiple: {0}.", gameObject.name);
          continue;
        }

        action.Invoke(new EventActionArgs
        {
          Actor = actor,
          Target = eargs.OtherActor,
          Object = actor != null ? actor.gameObject : null
        });
      }
    }
  }
}
