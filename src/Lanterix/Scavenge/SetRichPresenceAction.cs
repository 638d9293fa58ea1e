/*
 * Event action with an inspector richPresenceId field and an empty Act body.
 */
using UnityEngine;
using RG.Lanterix.Scavenge;

namespace RG.Lanterix.Scavenge
{
  public class SetRichPresenceAction : EventAction
  {
    public string richPresenceId;

    protected override void Act(EventActionArgs args = null)
    {
    }
  }
}
