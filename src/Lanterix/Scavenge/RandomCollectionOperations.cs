/*
 * Extension helpers that shuffle a list; pick a random, chosen or last element; and find the
 * element with the largest or smallest value from a selector. Randomness comes from Unity's
 * Random.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
  public static class RandomCollectionOperations
  {
    /// <summary>
    /// Fisher–Yates shuffle in place. Unity's integer Random.Range excludes its maximum, so r lies
    /// in 0..count-1 and the % leaves it unchanged. For three items, index 2 swaps with a random
    /// index in 0..2, then index 1 swaps with one in 0..1.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
      int count = list.Count;

      while (count > 1)
      {
        int r = (Random.Range(0, count) % count);
        count--;

        T value = list[r];
        list[r] = list[count];
        list[count] = value;
      }
    }
    
    /// <summary>
    /// The array must be non-empty: Random.Range(0, 0) returns 0, which is out of range.
    /// </summary>
    public static T RandomElement<T>(this T[] array)
    {
      return array[Random.Range(0, array.Length)];
    }

    /// <summary>
    /// A non-negative seed is used directly as the index, not to seed randomness; a negative one
    /// picks at random. Either way, index reports the position returned.
    /// </summary>
    public static T RandomElement<T>(this T[] array, int seed, out int index)
    {
      if (seed >= 0)
      {
        index = seed;
        return array[seed];
      }
      
      index = Random.Range(0, array.Length);
      return array[index];
    }

    public static T RandomElement<T>(this IList<T> array)
    {
      return array[Random.Range(0, array.Count)];
    }

    public static T LastElement<T>(this IList<T> array)
    {
      return array[array.Count - 1];
    }
    
    /// <summary>
    /// Elements whose selector gives null are skipped, and the strict comparison keeps the first of
    /// equal maxima. With no non-null value, or an empty array, the result is null.
    /// </summary>
    public static T MaxElement<T>(this T[] array,
      System.Func<T, System.Nullable<float>> getValue)
      where T : class
    {
      float maxValue = float.MinValue;
      int maxIndex = -1;
      for (int i = 0; i < array.Length; i++)
      {
        var elem = array[i];
        var elemValue = getValue(elem);
        if (elemValue != null)
        {
          if (elemValue.Value > maxValue)
          {
            maxValue = elemValue.Value;
            maxIndex = i;
          }
        }
      }

      if (maxIndex < 0)
      {
        return default(T);
      }

      return array[maxIndex];
    }
    
    public static T MaxElement<T>(this IList<T> array,
      System.Func<T, System.Nullable<float>> getValue)
      where T : class
    {
      float maxValue = float.MinValue;
      int maxIndex = -1;
      for (int i = 0; i < array.Count; i++)
      {
        var elem = array[i];
        var elemValue = getValue(elem);
        if (elemValue != null)
        {
          if (elemValue.Value > maxValue)
          {
            maxValue = elemValue.Value;
            maxIndex = i;
          }
        }
      }

      if (maxIndex < 0)
      {
        return default(T);
      }

      return array[maxIndex];
    }
    
    /// <summary>
    /// Mirror of MaxElement: the first smallest non-null value wins, and null comes back when none
    /// exists.
    /// </summary>
    public static T MinElement<T>(this IList<T> array,
      System.Func<T, float?> getValue)
      where T : class
    {
      float minValue = float.MaxValue;
      int minIndex = -1;
      for (int i = 0; i < array.Count; i++)
      {
        var elem = array[i];
        var elemValue = getValue(elem);
        if (elemValue.HasValue)
        {
          if (elemValue.Value < minValue)
          {
            minValue = elemValue.Value;
            minIndex = i;
          }
        }
      }

      if (minIndex < 0)
      {
        return default(T);
      }

      return array[minIndex];
    }
  }
}
