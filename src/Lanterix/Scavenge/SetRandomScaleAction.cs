/*
 * Event action that randomises this transform's local scale. With useUniform, one sample from
 * RangeUniform goes to all three axes, so proportions stay equal and the per-axis flags are
 * ignored. Otherwise each enabled axis gets its own sample and disabled axes keep their scale.
 */
using System;
using UnityEngine;
using RG.Lanterix.Scavenge;

namespace RG.Lanterix.Scavenge
{
  public class SetRandomScaleAction : EventAction
  {
    public bool useX;
    public Range rangeX;

    public bool useY;
    public Range rangeY;

    public bool useZ;
    public Range RangeZ;

    public bool useUniform;
    public Range RangeUniform;

    protected override void Act(EventActionArgs args = null)
    {
      var localScale = this.transform.localScale;

      if (useUniform)
      {
        var randValue = RangeUniform.RandomValue;
        localScale.x = randValue;
        localScale.y = randValue;
        localScale.z = randValue;
      }
      else
      {
        if (useX)
        {
          localScale.x = rangeX.RandomValue;
        }

        if (useY)
        {
          localScale.y = rangeY.RandomValue;
        }

        if (useZ)
        {
          localScale.z = RangeZ.RandomValue;
        }
      }



      this.transform.localScale = localScale;

    }
  }
}
