using System.Collections.Generic;

namespace RG.Lanterix.Scavenge
{
  /// <summary>
  /// Enum comparer for dictionaries keyed by ClockEvents; the hash is the underlying int.
  /// </summary>
  public struct ClockEventsComparer : IEqualityComparer<ClockEvents>
  {
    public bool Equals(ClockEvents x, ClockEvents y)
    {
      return x == y;
    }

    public int GetHashCode(ClockEvents obj)
    {
      return (int)obj;
    }
  }
}
