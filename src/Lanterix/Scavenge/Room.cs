/*
 * A module with no load or unload work that collects the item spawn points registered with it;
 * SpawnPoints returns the live list, not a copy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
    public class Room : Module
    {
        List<ItemSpawnPoint> _spawnPoints = new List<ItemSpawnPoint>();

        public List<ItemSpawnPoint> SpawnPoints { get { return _spawnPoints; } }

        public override void Load()
        {
        }

        public override void Unload()
        {
        }

        public void RegisterSpawnPoint(ItemSpawnPoint spawnPoint)
        {
            _spawnPoints.Add(spawnPoint);
        }
    }
}
