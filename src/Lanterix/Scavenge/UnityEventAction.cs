/*
 * Event action that invokes the inspector-configured UnityEvent and ignores the args it receives.
 */
using UnityEngine;
using UnityEngine.Events;
using RG.Lanterix.Scavenge;

namespace RG.Lanterix.Scavenge
{
  public class UnityEventAction : EventAction
  {
    public UnityEvent action;

    protected override void Act(EventActionArgs args = null)
    {
      action.Invoke();
    }
  }
}
