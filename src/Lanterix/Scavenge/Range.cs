/*
 * Serializable min/max ranges for floats, ints, Vector2 and Vector3, used for random sampling,
 * clamping, interpolation and normalisation. Adding a range to a scalar or vector adds a fresh
 * random sample, so 5 + Range(1, 2) gives a value from 6 to 7.
 */
using System;
using UnityEngine;
using Rewired;

namespace RG.Lanterix.Scavenge
{
  [Serializable]
  public class Range
  {
    public float Min;
    public float Max;

    public Range()
    {

    }

    public Range(float min, float max)
    {
      Min = min;
      Max = max;
    }

    public void Init(float min, float max)
    {
      Min = min;
      Max = max;
    }

    public float RandomValue
    {
      // The float overload of Random.Range includes both Min and Max.
      get { return UnityEngine.Random.Range(Min, Max); }
    }

    public static float operator +(float left, Range right)
    {
      return left + right.RandomValue;
    }

    /// <summary>
    /// Maps value linearly onto 0..1 and clamps: with Min 10 and Max 20, 15 gives 0.5, 5 gives 0
    /// and 25 gives 1.
    /// </summary>
    public float GetNormalized(float value)
    {
      float range = Max - Min;
      float newFactor = value - Min;
      return Mathf.Clamp01(newFactor / range);
    }

    public float Clamp(float value)
    {
      return Mathf.Clamp(value, Min, Max);
    }

    public float Lerp(float t)
    {
      return Mathf.Lerp(Min, Max, t);
    }

    public bool IsWithin(float value)
    {
      return value >= Min && value <= Max;
    }
  }

  [Serializable]
  public class IntRange
  {
    public int Min;
    public int Max;

    public IntRange()
    {
    }

    public IntRange(int min, int max)
    {
      Min = min;
      Max = max;
    }

    /// <summary>
    /// The int overload excludes Max, so Min 1 and Max 4 yields 1, 2 or 3; an IntRange never
    /// samples its Max, while IsWithin and Clamp include it.
    /// </summary>
    public int RandomValue { get { return UnityEngine.Random.Range(Min, Max); } }

    public static int operator +(int left, IntRange right)
    {
      return left + right.RandomValue;
    }

    public float GetNormalized(float value)
    {
      float range = Max - Min;
      float newFactor = value - Min;
      return Mathf.Clamp01(newFactor / range);
    }

    public float Clamp(int value)
    {
      return Mathf.Clamp(value, Min, Max);
    }

    public float Lerp(float t)
    {
      return Mathf.Lerp(Min, Max, t);
    }

    public bool IsWithin(float value)
    {
      return value >= Min && value <= Max;
    }
  }

  [Serializable]
  public class Range2
  {
    public Vector2 Min;
    public Vector2 Max;

    /// <summary>
    /// Each axis is sampled independently, so the result can lie anywhere in the box between Min
    /// and Max.
    /// </summary>
    public Vector2 RandomValue { get { return new Vector2(UnityEngine.Random.Range(Min.x, Max.x), UnityEngine.Random.Range(Min.y, Max.y)); } }

    public static Vector2 operator +(Vector2 left, Range2 right)
    {
      return left + right.RandomValue;
    }
  }

  [Serializable]
  public class Range3
  {
    public Vector3 Min;
    public Vector3 Max;

    public Vector3 RandomValue { get { return new Vector3(UnityEngine.Random.Range(Min.x, Max.x), UnityEngine.Random.Range(Min.y, Max.y), UnityEngine.Random.Range(Min.z, Max.z)); } }

    public static Vector3 operator +(Vector3 left, Range3 right)
    {
      return left + right.RandomValue;
    }
  }
}
