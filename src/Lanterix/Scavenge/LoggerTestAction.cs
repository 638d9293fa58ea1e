/*
 * Event action that logs DebugTekst to the console and ignores any args.
 */
using UnityEngine;
using RG.Lanterix.Scavenge;

namespace RG.Lanterix.Scavenge
{
  public class LoggerTestAction : EventAction
  {
    public string DebugTekst;

    protected override void Act(EventActionArgs args = null)
    {
      Debug.Log(DebugTekst);
    }
  }
}
