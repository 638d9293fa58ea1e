/*
 * Event action that plays one AudioSource picked by RandomElement from Sounds each time it fires;
 * an empty list logs an error and plays nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using RG.Lanterix.Scavenge;
using Rewired;

namespace RG.Lanterix.Scavenge
{
  public class PlaySoundAction : EventAction
  {
    public List<AudioSource> Sounds;

    protected override void Start()
    {
      base.Start();
    }

    protected override void Act(EventActionArgs args = null)
    {
      if (Sounds.Count == 0)
      {
        Debug.LogError("No sound effects present");
        return;
      }

      Sounds.RandomElement().Play();
    }
  }
}
