/*
 * Asset listing candidate room scenes per room type and choosing one that matches a slot's shape.
 * GetRoom dispatches on type to GetRandomMatchingShape, which filters by shape and picks either
 * the entry at a given seed index or a random one. GetRoom then checks that the pick has a named
 * scene of the right shape. CanGenerate asks GetRoom for every slot or shape and reports whether
 * each one has a valid room.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace RG.Lanterix.Scavenge
{    
    /// <summary>
    /// A chosen room and its index among the rooms matching the shape; passing Seed back to GetRoom
    /// with unchanged lists returns the same room.
    /// </summary>
    [Serializable]
    public class RandomRoomData
    {
        public RoomData RoomData;
        public int Seed;
    }

    [CreateAssetMenu(fileName = "RoomsDatabase", menuName = "Scavenge/Rooms Database")]
    public class RoomsDatabase : ScriptableObject
    {
        public List<RoomData> CommandCentre = new List<RoomData>();
        public List<RoomData> Cafeteria = new List<RoomData>();
        public List<RoomData> Bathroom = new List<RoomData>();
        public List<RoomData> ScienceRoom = new List<RoomData>();
        public List<RoomData> SleepingQuaters = new List<RoomData>();
        public List<RoomData> EngineeringRoom = new List<RoomData>();
        public List<RoomData> Corridor = new List<RoomData>();


        private RandomRoomData GetRandomMatchingShape(List<RoomData> roomList, RoomShape shape, int seed)
        {
            // FindAll returns an empty list rather than null when nothing matches.
            var matchingRooms = roomList.FindAll(room => room.RoomShape == shape);
            if (matchingRooms == null || matchingRooms.Count == 0 )
            {
                return null;
            }

            RandomRoomData result = new RandomRoomData();
            // A non-negative seed is an index into the matching rooms, not a random seed; a value
            // at or above their count throws ArgumentOutOfRangeException.
            if (seed >= 0)
            {
                result.Seed = seed;
                result.RoomData = matchingRooms[seed];
                return result;
            }

            // The int overload of Random.Range excludes its upper bound: with 3 matches this
            // yields 0, 1 or 2, and each call advances Unity's global random state.
            result.Seed = Random.Range(0, matchingRooms.Count);
            result.RoomData = matchingRooms[result.Seed];

            return result;
        }

        internal RandomRoomData GetRoom(RoomShape roomShape, RoomType roomType, bool verbose = false, int seed = -1)
        {
            RandomRoomData result = null;
            switch (roomType)
            {
                case RoomType.CommandCentre:
                    result = GetRandomMatchingShape(CommandCentre, roomShape, seed);
                    break;
                case RoomType.Cafeteria:
                    result =GetRandomMatchingShape(Cafeteria, roomShape, seed);
                    break;
                case RoomType.Bathroom:
                    result = GetRandomMatchingShape(Bathroom, roomShape, seed);
                    break;
                case RoomType.ScienceRoom:
                    result =  GetRandomMatchingShape(ScienceRoom, roomShape, seed);
                    break;
                case RoomType.SleepingQuaters:
                    result = GetRandomMatchingShape(SleepingQuaters, roomShape, seed);
                    break;
                case RoomType.EngineeringRoom:
                    result = GetRandomMatchingShape(EngineeringRoom, roomShape, seed);
                    break;
                case RoomType.Corridor:
                    result = GetRandomMatchingShape(Corridor, roomShape, seed);
                    break;
                default:
                    throw new NotImplementedException();
            }

            // Only a missing match depends on verbose; the scene and shape checks below always
            // log.
            if (result == null)
            {
                if (verbose)
                {
                    Debug.LogErrorFormat("No room found for {0} : {1}.", roomShape, roomType);
                }

                return null;
            }

            // Each failed check returns null, so callers get the same result for no match and for
            // bad room data.
            if (result.RoomData.Scene == null)
            {
                Debug.LogErrorFormat("Looking for {0} found {1}. result.Scene is null.", roomShape, result.RoomData.name);
                return null;
            }

            if (string.IsNullOrEmpty(result.RoomData.Scene.SceneName))
            {
                Debug.LogErrorFormat("Looking for {0} found {1}. result.SceneSceneName is null or empty.", roomShape, result.RoomData.name);
                return null;
            }

            if (result.RoomData.RoomShape != roomShape)
            {
                Debug.LogErrorFormat("Looking for {0} found {1}. Check {2} definitions.", roomShape, result.RoomData.RoomShape, result.RoomData.Scene);
                return null;
            }

            return result;
        }

        internal bool CanGenerate(List<RoomSlot> slots, List<RoomType> types)
        {
            // slots[i] is paired with types[i]; types needs at least as many entries as slots, and
            // an empty slot list gives true.
            for (int i = 0; i < slots.Count; i++)
            {
                // Uses seed -1, so every slot with a match draws from Unity's random state even
                // though only the null check matters here.
                if (GetRoom(slots[i].RoomShape, types[i]) == null)
                {
                    return false;
                }
            }

            return true;
        }

        internal bool CanGenerate(List<RoomShape> shapes, List<RoomType> types)
        {
            // Same check as the slot overload, pairing shapes[i] with types[i].
            for (int i = 0; i < shapes.Count; i++)
            {
                if (GetRoom(shapes[i], types[i]) == null)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
