/*
 * Equality comparer for HandUIEvents that compares with == and hashes by the enum's integer value.
 */
using UnityEngine;
using RG.Lanterix.Scavenge;
using System.Collections.Generic;
using Rewired;

namespace RG.Lanterix.Scavenge
{ 
  public struct HandUIEventsComparer : IEqualityComparer<HandUIEvents>
  {
    public bool Equals(HandUIEvents x, HandUIEvents y)
    {
      return x == y;
    }

    public int GetHashCode(HandUIEvents obj)
    {
      return (int)obj;
    }
  }
}
