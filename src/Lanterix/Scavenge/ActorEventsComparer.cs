using System.Collections.Generic;

namespace RG.Lanterix.Scavenge
{
  /// <summary>
  /// Enum comparer for dictionaries keyed by ActorEvents; the hash is the underlying int.
  /// </summary>
  public struct ActorEventsComparer : IEqualityComparer<ActorEvents>
  {
    public bool Equals(ActorEvents x, ActorEvents y)
    {
      return x == y;
    }

    public int GetHashCode(ActorEvents obj)
    {
      return (int)obj;
    }
  }
}
