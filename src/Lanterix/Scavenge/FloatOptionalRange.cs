  /*
   * Inspector float that yields a fixed Value, a random sample from RangeValue, or a stepped read
   * along Curve when converted to float. A plain float converts back into a fixed-value instance.
   */
  using System;
using UnityEngine;
using Rewired;


namespace RG.Lanterix.Scavenge
{
  [Serializable]
  public class FloatOptionalRange
  {
    [NonSerialized]
    bool _first = true;

    public float Value;

    public FloatType FloatType;

    public Range RangeValue = new Range();

    public bool UseRange;

    public bool UseCurve;
    public AnimationCurve Curve;
    public float CurveStepEachUse;
    public float CurveStartTime;

    private float _t;

    /// <summary>
    /// Range and Curve types always count, and Value counts only above zero; note the float
    /// conversion ignores FloatType and goes by UseRange and UseCurve.
    /// </summary>
    public bool IsDelay()
    {
      switch (FloatType)
      {
        case FloatType.Value:
          {
            if (Value > 0)
            {
              return true;
            }

            break;
          }
        case FloatType.Range:
          return true;
        case FloatType.Curve:
          return true;
      }

      return false;
    }

    public static implicit operator float(FloatOptionalRange sceneField)
    {
      if (sceneField == null)
      {
        return 0;
      }

      // UseRange takes precedence when both UseRange and UseCurve are set.
      if (sceneField.UseRange)
      {
        return sceneField.RangeValue.RandomValue;
      }

      if (sceneField.UseCurve)
      {
        // Each conversion advances the read time, so reading twice steps twice: start 0, step 0.5
        // and a last key at 1 give Curve at 0, 0.5, 1, then 1 again because of the clamp.
        if (sceneField._first)
        {
          sceneField._t = sceneField.CurveStartTime;
          sceneField._first = false;
        }

        var val = sceneField.Curve.Evaluate(sceneField._t);
        sceneField._t += sceneField.CurveStepEachUse;

        var keyframes = sceneField.Curve.keys;
        sceneField._t = Mathf.Clamp(sceneField._t, 0, keyframes[keyframes.Length - 1].time);

        return val;
      }

      return sceneField.Value;
    }


    public static implicit operator FloatOptionalRange(float val)
    {

      return new FloatOptionalRange() { Value = val, UseRange = false };
    }
  }
}
