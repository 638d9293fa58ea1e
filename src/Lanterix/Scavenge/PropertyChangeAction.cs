/*
 * Event action that invokes every listed action with the same args. Ticking FireActions in the
 * inspector makes Update run it once with null args and then clear the flag.
 */
using System.Collections.Generic;
using UnityEngine;
using RG.Lanterix.Scavenge;

namespace RG.Lanterix.Scavenge
{
  public class PropertyChangeAction : EventAction
  {
    public bool FireActions;

    public List<EventAction> Actions;

    protected override void Act(EventActionArgs args = null)
    {
      if (Actions.Count == 0)
      {
        Debug.LogError("No actions defined.");
        return;
      }

      for (int i = 0; i < Actions.Count; i++)
      {
        Actions[i].Invoke(args);
      }
    }

    private void Update()
    {
      if (FireActions)
      {
        FireActions = false;
        Act();
        Debug.Log("dupa");
      }
    }
  }
}
