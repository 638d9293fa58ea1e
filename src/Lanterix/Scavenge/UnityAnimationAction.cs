/*
 * Event action that plays the assigned legacy Animation, using the default clip when AnimatonName
 * is empty and the named clip otherwise; it does nothing without an Animation.
 */
using UnityEngine;
using RG.Lanterix.Scavenge;

namespace RG.Lanterix.Scavenge
{
  public class UnityAnimationAction : EventAction
  {
    public Animation Animation;

    [Tooltip("Leave empty to play default")]
    public string AnimatonName;

    protected override void Act(EventActionArgs args = null)
    {
      if (Animation == null)
      {
        return;
      }

      if (string.IsNullOrEmpty(AnimatonName))
      {
        Animation.Play();
        return;
      }

      Animation.Play(AnimatonName);
    }
  }
}
