/*
 * Event action that replaces each enabled local position axis with a fresh sample from that axis's
 * range and keeps the other axes; samples are absolute positions in the parent's space, not
 * offsets.
 */
using System;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
  public class SetRandomLocalPositionAction : EventAction
  {
    public bool useX;
    public Range rangeX;

    public bool useY;
    public Range rangeY;

    public bool useZ;
    public Range RangeZ;

    protected override void Act(EventActionArgs args = null)
    {
      var localPos = this.transform.localPosition;

      if (useX)
      {
        localPos.x = rangeX.RandomValue;
      }

      if (useY)
      {
        localPos.y = rangeY.RandomValue;
      }

      if (useZ)
      {
        localPos.z = RangeZ.RandomValue;
      }

      this.transform.localPosition = localPos;
    }
  }
}
