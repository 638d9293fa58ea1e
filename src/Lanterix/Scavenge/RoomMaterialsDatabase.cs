/*
 * Asset holding lists of candidate materials per room type; GetMaterial picks one at random from
 * the list that matches the given type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
    [CreateAssetMenu(fileName = "RoomMaterialsDatabase", menuName = "Scavenge/Rooms Materials Database")]
    public class RoomMaterialsDatabase : ScriptableObject
    {
        public List<Material> CommandCentre = new List<Material>();
        public List<Material> Cafeteria = new List<Material>();
        public List<Material> Bathroom = new List<Material>();
        public List<Material> ScienceRoom = new List<Material>();
        public List<Material> SleepingQuaters = new List<Material>();
        public List<Material> EngineeringRoom = new List<Material>();
        public List<Material> Tops = new List<Material>();

        internal Material GetMaterial(RoomType roomType)
        {
            // Stays null only if a switch case yields null; every unmatched type has already
            // thrown.
            Material result = null;
            switch (roomType)
            {
                case RoomType.CommandCentre:
                    result = CommandCentre.RandomElement();
                    break;
                case RoomType.Cafeteria:
                    result = Cafeteria.RandomElement();
                    break;
                case RoomType.Bathroom:
                    result = Bathroom.RandomElement();
                    break;
                case RoomType.ScienceRoom:
                    result = ScienceRoom.RandomElement();
                    break;
                case RoomType.SleepingQuaters:
                    result = SleepingQuaters.RandomElement();
                    break;
                case RoomType.EngineeringRoom:
                    result = EngineeringRoom.RandomElement();
                    break;
                // RoomType.Corridor and any other type without a case here throw instead of
                // returning null.
                default:
                    throw new System.NotImplementedException();
            }

            // A null pick is logged with the room type and returned as null, so callers must
            // handle a missing material.
            if (result == null)
            {
                Debug.LogErrorFormat("No material found for {0}.", roomType);
                return null;
            }

            return result;
        }
    }
}
