/*
 * Event action that makes the assigned Animator play the state named AnimatorBlockToPlay; it does
 * nothing without an Animator.
 */
using UnityEngine;
using RG.Lanterix.Scavenge;

namespace RG.Lanterix.Scavenge
{
  public class UnityAnimatorAction : EventAction
  {
    public Animator Animator;

    public string AnimatorBlockToPlay;

    protected override void Act(EventActionArgs args = null)
    {
      if (Animator == null)
      {
        return;
      }

      Animator.Play(AnimatorBlockToPlay);
    }
  }
}
