/*
 * Equality comparer for ScavengeItemEvents that compares with == and hashes by integer value; it
 * keys ActionOnScavengeItemEventMultiple's table.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CInput = UnityEngine.Input;

namespace RG.Lanterix.Scavenge
{
  public struct ScavengeItemEventsComparer : IEqualityComparer<ScavengeItemEvents>
  {
    public bool Equals(ScavengeItemEvents x, ScavengeItemEvents y)
    {
      return x == y;
    }

    public int GetHashCode(ScavengeItemEvents obj)
    {
      return (int)obj;
    }
  }
}
