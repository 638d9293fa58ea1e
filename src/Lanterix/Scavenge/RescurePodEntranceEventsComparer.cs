/*
 * Equality comparer for RescurePodEntranceEvents that compares with == and hashes by integer
 * value; it keys the rescue pod entrance action table.
 */
using System.Collections.Generic;
using UnityEngine;


namespace RG.Lanterix.Scavenge
{
  public struct RescurePodEntranceEventsComparer : IEqualityComparer<RescurePodEntranceEvents>
  {
    public bool Equals(RescurePodEntranceEvents x, RescurePodEntranceEvents y)
    {
      return x == y;
    }

    public int GetHashCode(RescurePodEntranceEvents obj)
    {
      return (int)obj;
    }
  }
}
