/*
 * Equality comparer for RoomShape that compares values directly and hashes each shape by its
 * integer value.
 */
using System.Collections.Generic;

namespace RG.Lanterix.Scavenge
{
    public struct RoomShapeComparer : IEqualityComparer<RoomShape>
    {
        public bool Equals(RoomShape x, RoomShape y)
        {
            return x == y;
        }

        public int GetHashCode(RoomShape obj)
        {
            return (int)obj;
        }
    }
}
