/*
 * Event action that sets the TriggerPlay trigger on the assigned Animator; it does nothing when no
 * Animator is assigned.
 */
using UnityEngine;
using RG.Lanterix.Scavenge;

namespace RG.Lanterix.Scavenge
{
  public class UnityAnimatorTriggerAction : EventAction
  {
    public Animator Animator;

    public string TriggerPlay;

    protected override void Act(EventActionArgs args = null)
    {
      if (Animator == null)
      {
        return;
      }

      Animator.SetTrigger(TriggerPlay);
    }
  }

}
