/*
 * Equality comparer for TutorialTaskEvents that compares with == and hashes by integer value; it
 * keys ActionOnTutorialTaskEventMultiple's table.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
  public struct TutorialTaskEventsComparer : IEqualityComparer<TutorialTaskEvents>
  {
    public bool Equals(TutorialTaskEvents x, TutorialTaskEvents y)
    {
      return x == y;
    }

    public int GetHashCode(TutorialTaskEvents obj)
    {
      return (int)obj;
    }
  }
}
