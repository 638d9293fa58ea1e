/*
 * Holds the five seeds for one generated layout; Setup sets each to -1, and RoomsDatabase.GetRoom
 * treats a negative seed as pick at random.
 */
using System;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
    [Serializable]
    public struct BaseSeed
    {
        public int RoomSeed;
        public int CorridorSeed;
        public int LeftModuleSeed;
        public int RightModuleSeed;
        public int ItemSeed;

        public void Setup()
        {
            RoomSeed = -1;
            CorridorSeed = -1;
            LeftModuleSeed = -1;
            RightModuleSeed = -1;
            ItemSeed = -1;
        }

    }
}
