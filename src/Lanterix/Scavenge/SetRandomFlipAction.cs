/*
 * Event action that adds 180 degrees to each enabled Euler axis of this transform with about even
 * odds, rolling each axis separately; the Test context menu runs it without args.
 */
using System;
using UnityEngine;
using RG.Lanterix.Scavenge;

namespace RG.Lanterix.Scavenge
{
  public class SetRandomFlipAction : EventAction
  {
    public bool flipX, flipY, flipZ;

    [ContextMenu("test")]
    public void Test()
    {
      Act();
    }

    protected override void Act(EventActionArgs args = null)
    {
      var rot = this.transform.eulerAngles;

      if (flipX && UnityEngine.Random.value > 0.5f) rot.x += 180f;
      if (flipY && UnityEngine.Random.value > 0.5f) rot.y += 180f;
      if (flipZ && UnityEngine.Random.value > 0.5f) rot.z += 180f;

      this.transform.eulerAngles = rot;
    }
  }
}
