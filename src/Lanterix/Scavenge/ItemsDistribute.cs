/*
 * Places scavenge items into spawn points from a seed. SpawnItems waits one frame, seeds Unity's
 * global random generator, expands each database entry into GetAmount copies, sorts that pool by
 * spawn difficulty and hands each copy its best spawn point. Tutorial priority slots assign their
 * own items first, and each one absorbs one matching copy from the pool. AddSpawnPoints must
 * supply the candidate points before SpawnItems runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

namespace RG.Lanterix.Scavenge
{
    [Serializable]
    public class ItemsDistribute
    {
        public ScavangeItemsDatabase itemsDatabase;

        [SerializeField]
        List<ItemSpawnPoint> _spawnPoints = new List<ItemSpawnPoint>();

        public void Reset()
        {
            itemsDatabase.ResetState();
            itemsDatabase.CaptainCharacter.scavangeItems.survivalItemRef.Add();
        }

        public void AddSpawnPoints(List<ItemSpawnPoint> spawnPoints)
        {
            // Keeps the caller's list itself, not a copy, so later changes to it are seen here.
            _spawnPoints = spawnPoints;
        }

        public IEnumerator SpawnItems(int seed, ScavengeTutorialDriver tutorialDriver)
        {
            yield return null;

            List<ScavangeItemData> itemsDb = new List<ScavangeItemData>();

            List<PriorityItemSpawnPoint> prioritySlots = new List<PriorityItemSpawnPoint>();

            if (tutorialDriver != null)
            {
                prioritySlots.AddRange(tutorialDriver.SpawnPoints);
            }

            UnityEngine.Random.InitState(seed);

            foreach (ScavangeItemDataEntry des in itemsDatabase.allScavangeItems)
            {
                int amount = des.GetAmount();
                for (int i = 0; i < amount; i++)
                {
                    itemsDb.Add(des.scavangeItems);
                }
            }

            // OrderBy is stable, so items of equal difficulty keep database order; the lowest
            // difficulty is placed first.
            var sortedItems = itemsDb.OrderBy(i => i.ItemSpawnDifficulty).ToList();

            foreach (PriorityItemSpawnPoint prioritySlot in prioritySlots)
            {
                prioritySlot.AssignItem();
            }

            foreach (ScavangeItemData itm in sortedItems)
            {
                if (prioritySlots.Count > 0)
                {
                    // Example: pool A, A, B with one priority slot holding A: the first A removes
                    // that slot and is skipped, and the second A goes to a regular spawn point.
                    PriorityItemSpawnPoint priorityItem = prioritySlots.Find(i => i.SpawnItem == itm);

                    if (priorityItem != null)
                    {
                        prioritySlots.Remove(priorityItem);
                        continue;
                    }
                }

                ItemSpawnPoint sp = itm.GetBestSpawnPointForMe(_spawnPoints);
                sp.AssignItem(itm);
            }
        }
    }
}
