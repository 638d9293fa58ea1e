/*
 * Multicast events that take zero, one, two or three arguments. Each event keeps a persistent
 * handler list and a one-time list that is emptied after every Invoke. While Invoke runs, Add,
 * AddOneTime, Remove and Clear only queue their changes. Invoke applies those changes after its
 * loops finish, adds first and removals last. A handler changed during an Invoke therefore keeps
 * this round's behaviour: one added now does not run until the next Invoke, and one removed now
 * still runs this time. Handlers run in the order they subscribed, persistent ones before one-time
 * ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
  public class GenericEvent
  {
    /// <summary>
    /// True only while the handler loops run. Every mutator checks it to decide whether to change
    /// the lists now or queue the change.
    /// </summary>
    bool _isInvoking;

    List<Action> _subscribers = new List<Action>();
    List<Action> _oneTimeSubscribers = new List<Action>();
    
    /// <summary>
    /// Changes requested during Invoke, applied once the loops end. A queued removal is tried
    /// against both lists.
    /// </summary>
    List<Action> _subscribersDelayedAdd = new List<Action>();
    List<Action> _subscribersDelayedRemove = new List<Action>();
    
    /// <summary>
    /// One-time handlers added during Invoke wait here, so the Clear of the one-time list at the
    /// end of that Invoke does not drop them. They run on the next Invoke.
    /// </summary>
    List<Action> _oneTimeSubscribersDelayedAdd = new List<Action>();

    /// <summary>
    /// Duplicates are allowed: a handler added twice runs twice per Invoke and needs two Removes to
    /// go away.
    /// </summary>
    public void Add(Action handler)
    {
      if (_isInvoking)
      {
        _subscribersDelayedAdd.Add(handler);
        return;
      }

      _subscribers.Add(handler);
    }

    public void AddOneTime(Action handler)
    {
      if (_isInvoking)
      {
        _oneTimeSubscribersDelayedAdd.Add(handler);
        return;
      }

      _oneTimeSubscribers.Add(handler);
    }

    /// <summary>
    /// Delegates match by equality, so a newly built lambda never removes an earlier one. Outside
    /// Invoke, the first matching occurrence is removed. The persistent list is searched first, and
    /// the one-time list only if the persistent list had no match. During Invoke, the result only
    /// reports whether the handler is currently subscribed; the removal itself waits.
    /// </summary>
    public bool Remove(Action handler)
    {
      if (_isInvoking)
      {
        _subscribersDelayedRemove.Add(handler);
        return _subscribers.Contains(handler) || _oneTimeSubscribers.Contains(handler);
      }

      return _subscribers.Remove(handler) || _oneTimeSubscribers.Remove(handler);
    }

    public void Invoke()
    {
      _isInvoking = true;

      // The count is read once. Adds are queued during the loop, so it still equals the list
      // length.
      int count = _subscribers.Count;
      for (int i = 0; i < count; i++)
      {
        _subscribers[i].Invoke();
      }

      count = _oneTimeSubscribers.Count;
      for (int i = 0; i < count; i++)
      {
        _oneTimeSubscribers[i].Invoke();
      }
      
      // One-time handlers are dropped here, after all of them have run and before the queued
      // one-time adds are moved in.
      _oneTimeSubscribers.Clear();

      // Reset before the queues are drained, so handlers subscribing from here on change the lists
      // directly again.
      _isInvoking = false;

      count = _subscribersDelayedAdd.Count;
      for (int i = 0; i < count; i++)
      {
        _subscribers.Add(_subscribersDelayedAdd[i]);
      }
      _subscribersDelayedAdd.Clear();

      count = _oneTimeSubscribersDelayedAdd.Count;
      for (int i = 0; i < count; i++)
      {
        _oneTimeSubscribers.Add(_oneTimeSubscribersDelayedAdd[i]);
      }
      _oneTimeSubscribersDelayedAdd.Clear();

      // Removals come after adds, so a handler added and removed in the same Invoke ends up
      // unsubscribed. Each queued entry removes at most one occurrence from each list.
      count = _subscribersDelayedRemove.Count;
      for (int i = 0; i < count; i++)
      {
        _subscribers.Remove(_subscribersDelayedRemove[i]);
        _oneTimeSubscribers.Remove(_subscribersDelayedRemove[i]);
      }
      _subscribersDelayedRemove.Clear();
    }

    /// <summary>
    /// Pending queued adds and removes are discarded too. During Invoke the removal is deferred, as
    /// with Remove.
    /// </summary>
    public void Clear()
    {
      // Only persistent handlers need queuing, because Invoke empties the one-time list itself.
      if (_isInvoking)
      {
        _subscribersDelayedRemove.AddRange(_subscribers);
        _subscribersDelayedAdd.Clear();
        _oneTimeSubscribersDelayedAdd.Clear();
        return;
      }

      _subscribers.Clear();
      _oneTimeSubscribers.Clear();
      _subscribersDelayedRemove.Clear();
      _subscribersDelayedAdd.Clear();
      _oneTimeSubscribersDelayedAdd.Clear();
    }
  }

  /// <summary>
  /// Same queueing as the argument-less event, with each handler receiving the value passed to
  /// Invoke. Adds a count, a lookup and bulk removal by target.
  /// </summary>
  public class GenericEvent<T>
  {
    bool _isInvoking;

    List<Action<T>> _subscribers = new List<Action<T>>();
    List<Action<T>> _oneTimeSubscribers = new List<Action<T>>();
    
    List<Action<T>> _subscribersDelayedAdd = new List<Action<T>>();
    List<Action<T>> _subscribersDelayedRemove = new List<Action<T>>();
    
    List<Action<T>> _oneTimeSubscribersDelayedAdd = new List<Action<T>>();

    /// <summary>
    /// Counts both lists but ignores queued adds and removals. During Invoke it still includes
    /// handlers waiting to be removed.
    /// </summary>
    public int SubscribersCount
    {
      get { return _subscribers.Count + _oneTimeSubscribers.Count; }
    }

    public void Add(Action<T> handler)
    {
      if (_isInvoking)
      {
        _subscribersDelayedAdd.Add(handler);
        return;
      }

      _subscribers.Add(handler);
    }

    /// <summary>
    /// Looks only at the current lists. A handler queued for adding during Invoke reads as absent,
    /// and one queued for removal reads as present.
    /// </summary>
    public bool Contains(Action<T> handler)
    {
      return (_subscribers.Contains(handler) || _oneTimeSubscribers.Contains(handler));
    }

    public void AddOneTime(Action<T> handler)
    {
      if (_isInvoking)
      {
        _oneTimeSubscribersDelayedAdd.Add(handler);
        return;
      }

      _oneTimeSubscribers.Add(handler);
    }

    public bool Remove(Action<T> handler)
    {
      if (_isInvoking)
      {
        _subscribersDelayedRemove.Add(handler);
        return _subscribers.Contains(handler) || _oneTimeSubscribers.Contains(handler);
      }

      return _subscribers.Remove(handler) || _oneTimeSubscribers.Remove(handler);
    }

    /// <summary>
    /// Removes at once, never queued, every handler in either list whose delegate Target is the
    /// given object, and returns how many went. For example, two persistent handlers and one
    /// one-time handler on the same object give 3.
    /// </summary>
    public int RemoveAllThatTarget(object target)
    {
      return _subscribers.RemoveAll(handler => handler.Target == target)
        + _oneTimeSubscribers.RemoveAll((handler => handler.Target == target));
    }

    /// <summary>
    /// Every handler gets the same arg. The steps after the loops match the argument-less Invoke.
    /// </summary>
    public void Invoke(T arg)
    {
      _isInvoking = true;

      int count = _subscribers.Count;
      for (int i = 0; i < count; i++)
      {
        _subscribers[i].Invoke(arg);
      }

      count = _oneTimeSubscribers.Count;
      for (int i = 0; i < count; i++)
      {
        _oneTimeSubscribers[i].Invoke(arg);
      }
      
      _oneTimeSubscribers.Clear();

      _isInvoking = false;

      count = _subscribersDelayedAdd.Count;
      for (int i = 0; i < count; i++)
      {
        _subscribers.Add(_subscribersDelayedAdd[i]);
      }
      _subscribersDelayedAdd.Clear();

      count = _oneTimeSubscribersDelayedAdd.Count;
      for (int i = 0; i < count; i++)
      {
        _oneTimeSubscribers.Add(_oneTimeSubscribersDelayedAdd[i]);
      }
      _oneTimeSubscribersDelayedAdd.Clear();

      count = _subscribersDelayedRemove.Count;
      for (int i = 0; i < count; i++)
      {
        _subscribers.Remove(_subscribersDelayedRemove[i]);
        _oneTimeSubscribers.Remove(_subscribersDelayedRemove[i]);
      }
      _subscribersDelayedRemove.Clear();
    }

    /// <summary>
    /// Mirrors the argument-less Clear, including the queued path during Invoke.
    /// </summary>
    public void Clear()
    {
      if (_isInvoking)
      {
        _subscribersDelayedRemove.AddRange(_subscribers);
        _subscribersDelayedAdd.Clear();
        _oneTimeSubscribersDelayedAdd.Clear();
        return;
      }

      _subscribers.Clear();
      _oneTimeSubscribers.Clear();
      _subscribersDelayedRemove.Clear();
      _subscribersDelayedAdd.Clear();
      _oneTimeSubscribersDelayedAdd.Clear();
    }
  }

  /// <summary>
  /// Two-argument form with the same rules. It has no count, Contains or removal by target.
  /// </summary>
  public class GenericEvent<T1, T2>
  {
    bool _isInvoking;

    List<Action<T1, T2>> _subscribers = new List<Action<T1, T2>>();
    List<Action<T1, T2>> _oneTimeSubscribers = new List<Action<T1, T2>>();
    
    List<Action<T1, T2>> _subscribersDelayedRemove = new List<Action<T1, T2>>();
    
    List<Action<T1, T2>> _subscribersDelayedAdd = new List<Action<T1, T2>>();
    
    List<Action<T1, T2>> _oneTimeSubscribersDelayedAdd = new List<Action<T1, T2>>();

    public void Add(Action<T1, T2> handler)
    {
      if (_isInvoking)
      {
        _subscribersDelayedAdd.Add(handler);
        return;
      }

      _subscribers.Add(handler);
    }

    public void AddOneTime(Action<T1, T2> handler)
    {
      if (_isInvoking)
      {
        _oneTimeSubscribersDelayedAdd.Add(handler);
        return;
      }

      _oneTimeSubscribers.Add(handler);
    }

    public bool Remove(Action<T1, T2> handler)
    {
      if (_isInvoking)
      {
        _subscribersDelayedRemove.Add(handler);
        return _subscribers.Contains(handler) || _oneTimeSubscribers.Contains(handler);
      }

      return _subscribers.Remove(handler) || _oneTimeSubscribers.Remove(handler);
    }

    /// <summary>
    /// Same order as the other Invoke methods: persistent handlers, then one-time handlers, then
    /// queued adds, then queued removals.
    /// </summary>
    public void Invoke(T1 arg1, T2 arg2)
    {
      _isInvoking = true;

      int count = _subscribers.Count;
      for (int i = 0; i < count; i++)
      {
        _subscribers[i].Invoke(arg1, arg2);
      }

      count = _oneTimeSubscribers.Count;
      for (int i = 0; i < count; i++)
      {
        _oneTimeSubscribers[i].Invoke(arg1, arg2);
      }
      
      _oneTimeSubscribers.Clear();

      _isInvoking = false;

      count = _subscribersDelayedAdd.Count;
      for (int i = 0; i < count; i++)
      {
        _subscribers.Add(_subscribersDelayedAdd[i]);
      }
      _subscribersDelayedAdd.Clear();

      count = _oneTimeSubscribersDelayedAdd.Count;
      for (int i = 0; i < count; i++)
      {
        _oneTimeSubscribers.Add(_oneTimeSubscribersDelayedAdd[i]);
      }
      _oneTimeSubscribersDelayedAdd.Clear();

      count = _subscribersDelayedRemove.Count;
      for (int i = 0; i < count; i++)
      {
        _subscribers.Remove(_subscribersDelayedRemove[i]);
        _oneTimeSubscribers.Remove(_subscribersDelayedRemove[i]);
      }
      _subscribersDelayedRemove.Clear();
    }

    public void Clear()
    {
      if (_isInvoking)
      {
        _subscribersDelayedRemove.AddRange(_subscribers);
        _subscribersDelayedAdd.Clear();
        _oneTimeSubscribersDelayedAdd.Clear();
        return;
      }

      _subscribers.Clear();
      _oneTimeSubscribers.Clear();
      _subscribersDelayedRemove.Clear();
      _subscribersDelayedAdd.Clear();
      _oneTimeSubscribersDelayedAdd.Clear();
    }
  }

  /// <summary>
  /// Three-argument form, behaving like the two-argument event.
  /// </summary>
  public class GenericEvent<T1, T2, T3>
  {
    bool _isInvoking;

    List<Action<T1, T2, T3>> _subscribers = new List<Action<T1, T2, T3>>();
    List<Action<T1, T2, T3>> _oneTimeSubscribers = new List<Action<T1, T2, T3>>();
    
    List<Action<T1, T2, T3>> _subscribersDelayedRemove = new List<Action<T1, T2, T3>>();
    
    List<Action<T1, T2, T3>> _subscribersDelayedAdd = new List<Action<T1, T2, T3>>();
    
    List<Action<T1, T2, T3>> _oneTimeSubscribersDelayedAdd = new List<Action<T1, T2, T3>>();

    public void Add(Action<T1, T2, T3> handler)
    {
      if (_isInvoking)
      {
        _subscribersDelayedAdd.Add(handler);
        return;
      }

      _subscribers.Add(handler);
    }

    public void AddOneTime(Action<T1, T2, T3> handler)
    {
      if (_isInvoking)
      {
        _oneTimeSubscribersDelayedAdd.Add(handler);
        return;
      }

      _oneTimeSubscribers.Add(handler);
    }

    public bool Remove(Action<T1, T2, T3> handler)
    {
      if (_isInvoking)
      {
        _subscribersDelayedRemove.Add(handler);
        return _subscribers.Contains(handler) || _oneTimeSubscribers.Contains(handler);
      }

      return _subscribers.Remove(handler) || _oneTimeSubscribers.Remove(handler);
    }

    /// <summary>
    /// The three values pass unchanged to each handler in subscription order.
    /// </summary>
    public void Invoke(T1 arg1, T2 arg2, T3 arg3)
    {
      _isInvoking = true;

      int count = _subscribers.Count;
      for (int i = 0; i < count; i++)
      {
        _subscribers[i].Invoke(arg1, arg2, arg3);
      }

      count = _oneTimeSubscribers.Count;
      for (int i = 0; i < count; i++)
      {
        _oneTimeSubscribers[i].Invoke(arg1, arg2, arg3);
      }
      
      _oneTimeSubscribers.Clear();

      _isInvoking = false;

      count = _subscribersDelayedAdd.Count;
      for (int i = 0; i < count; i++)
      {
        _subscribers.Add(_subscribersDelayedAdd[i]);
      }
      _subscribersDelayedAdd.Clear();

      count = _oneTimeSubscribersDelayedAdd.Count;
      for (int i = 0; i < count; i++)
      {
        _oneTimeSubscribers.Add(_oneTimeSubscribersDelayedAdd[i]);
      }
      _oneTimeSubscribersDelayedAdd.Clear();

      count = _subscribersDelayedRemove.Count;
      for (int i = 0; i < count; i++)
      {
        _subscribers.Remove(_subscribersDelayedRemove[i]);
        _oneTimeSubscribers.Remove(_subscribersDelayedRemove[i]);
      }
      _subscribersDelayedRemove.Clear();
    }

    /// <summary>
    /// During Invoke, queues every persistent handler for removal and drops pending adds. Otherwise
    /// it empties all five lists at once.
    /// </summary>
    public void Clear()
    {
      if (_isInvoking)
      {
        _subscribersDelayedRemove.AddRange(_subscribers);
        _subscribersDelayedAdd.Clear();
        _oneTimeSubscribersDelayedAdd.Clear();
        return;
      }

      _subscribers.Clear();
      _oneTimeSubscribers.Clear();
      _subscribersDelayedRemove.Clear();
      _subscribersDelayedAdd.Clear();
      _oneTimeSubscribersDelayedAdd.Clear();
    }
  }
}
