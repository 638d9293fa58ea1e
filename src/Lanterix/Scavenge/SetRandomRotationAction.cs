/*
 * Event action that overwrites each enabled Euler angle of this transform with a sample in degrees
 * from that axis's range, keeping the other angles as read back from the transform.
 */
using System;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
  public class SetRandomRotationAction : EventAction
  {
    public bool useX;
    public Range rangeX;

    public bool useY;
    public Range rangeY;

    public bool useZ;
    public Range RangeZ;

    protected override void Act(EventActionArgs args = null)
    {
      var eulerAngles = this.transform.eulerAngles;

      if (useX)
      {
        eulerAngles.x = rangeX.RandomValue;
      }

      if (useY)
      {
        eulerAngles.y = rangeY.RandomValue;
      }


      if (useZ)
      {
        eulerAngles.z = RangeZ.RandomValue;
      }

      this.transform.eulerAngles = eulerAngles;

    }
  }
}
