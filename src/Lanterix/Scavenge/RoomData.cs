/*
 * Asset pairing a room shape with the scene that holds that room; RoomsDatabase selects and
 * validates these.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace RG.Lanterix.Scavenge
{
    [Serializable]
    [CreateAssetMenu(fileName = "NewRoomData", menuName = "Scavenge/Room Data")]
    public class RoomData : ScriptableObject
    {
        public RoomShape RoomShape;
        public SceneField Scene;
    }
}
