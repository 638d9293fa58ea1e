/*
 * Asset data for one scavengeable item. It links the item to a survival item, holds prefab
 * variants per spawn-point type, and holds weighted room and spawn-type preferences. These choose
 * a random prefab for a point and a weighted random spawn point among the candidates.
 * ItemSpawnDifficulty counts the nonzero preferences, so callers can rank items by how restricted
 * their placement is. Character items are handled specially: their difficulty is zero, and they
 * avoid rooms already holding characters.
 */
using Rewired;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
	[CreateAssetMenu(fileName = "ScavangeItem", menuName = "Scavenge/ScavangeItem")]
	public class ScavangeItemData : ScriptableObject
	{
		public string itemName;
		public Survival.IItem survivalItemRef;
		public Sprite handSprite;

		[SerializeField] PrefabRepresentation[] prefabRepresentations = null;

		[SerializeField] ItemSpawnPreferences ItemLikesToSpawn = null;

		public int Weight = 0;

		/// <summary>
		/// Inspector context-menu action, labelled PullWeight, that copies BaseWeight from the
		/// survival item's static data into Weight. Weight is what ScavengeItem.Highlight compares
		/// against free hands.
		/// </summary>
		[ContextMenu("PullWeight")]
		public void PrintShips()
		{
			Weight = survivalItemRef.BaseStaticData.BaseWeight;
		}

		/// <summary>
		/// Character items report 0. Any other item counts its nonzero room and spawn-type weights,
		/// so it needs ItemLikesToSpawn to be set.
		/// </summary>
		public int ItemSpawnDifficulty
		{
			get
			{
				if (survivalItemRef is ScavengeCharacterItem)
				{
					return 0;
				}

				return ItemLikesToSpawn.GetItemSpawnDifficulty();
			}
		}

		/// <summary>
		/// Gathers every prefab registered for the requested spawn type and returns one at random.
		/// An empty match is logged before RandomElement runs on it.
		/// </summary>
		public GameObject GetItemRepresentation(ESpawnPointType type)
		{
			var names = new List<GameObject>();
			foreach (var item in prefabRepresentations)
			{
				if (item.type == type)
				{
					names.Add(item.prefab);
				}
			}
			if (names.Count == 0)
			{
				Debug.LogError("Unable to find " + itemName + "for spawnPoint " + type);
			}

			return names.RandomElement();
		}

		public ItemSpawnPoint GetBestSpawnPointForMe(List<ItemSpawnPoint> spawnPoints)
		{
			var closestList = new Dictionary<ItemSpawnPoint, int>();
			foreach (var item in spawnPoints)
			{
				if (item.IsItemAvailable)
				{
					continue;
				}

				// Character items skip any point whose room type already appears in
				// ShipGenerator's roomsWithCharacters.
				if (survivalItemRef is ScavengeCharacterItem &&
					ShipGenerator.I.roomsWithCharacters.Contains(item.GetRoomType()))
				{
					continue;
				}

				var prefWeight = 0;
				var roomWeight = 0;
				// Only the first entry matching the point's spawn type counts, because of the
				// break. The same holds for the room loop below.
				foreach (var pref in ItemLikesToSpawn.PreferableSpawnType)
				{
					if (pref.spawnType == item.SpawnType)
					{
						prefWeight += pref.weight;
						break;
					}
				}

				// A point stays a candidate only when both its spawn type and its room type score
				// nonzero.
				if (prefWeight == 0)
				{
					continue;
				}

				foreach (var preferableRoom in ItemLikesToSpawn.PreferableRoom)
				{
					if (preferableRoom.roomType == item.GetRoomType())
					{
						roomWeight += preferableRoom.weight;
						break;
					}
				}

				if (roomWeight == 0)
				{
					continue;
				}

				// For example, spawn-type weight 3 plus room weight 2 gives the point a weight of
				// 5. Dictionary.Add throws if the same point appears twice in the input list.
				var totalWeight = prefWeight + roomWeight;
				closestList.Add(item, totalWeight);
			}

			if (closestList.Count == 0)
			{
				Debug.LogError("Unable to find prefered spawn point for item " + itemName);
				return null;
			}

			var spawnPoint = GetRandomWeight(closestList);
			return spawnPoint;
		}

		/// <summary>
		/// Weighted pick. With A=5 and B=2, the total is 7 and the draw is 0–6, since the upper
		/// bound of the integer Random.Range is exclusive. A draw of 0–4 picks A. A draw of 5
		/// becomes 0 after subtracting 5, which is below 2, so it picks B.
		/// </summary>
		ItemSpawnPoint GetRandomWeight(Dictionary<ItemSpawnPoint, int> spawnList)
		{
			var totalWeight = 0;
			foreach (var value in spawnList)
			{
				totalWeight += value.Value;
			}

			var randomWeightValue = Random.Range(0, totalWeight);
			ItemSpawnPoint point = null;

			foreach (var value in spawnList)
			{
				if (randomWeightValue < value.Value)
				{
					point = value.Key;
					break;
				}

				randomWeightValue -= value.Value;
			}

			return point;
		}
	}

	[System.Serializable]
	public class PrefabRepresentation
	{
		public ESpawnPointType type;
		public GameObject prefab;
	}

	[System.Serializable]
	public class ItemSpawnPreferences
	{
		public List<RoomPreferences> PreferableRoom = new List<RoomPreferences>();
		public List<SpawnerPreferences> PreferableSpawnType = new List<SpawnerPreferences>();

		/// <summary>
		/// For example, two rooms weighted 3 and 0 plus one spawn type weighted 1 give a difficulty
		/// of 2.
		/// </summary>
		public int GetItemSpawnDifficulty()
		{
			var difficulty = 0;
			foreach (var preferableRoom in PreferableRoom)
			{
				if (preferableRoom.weight != 0)
				{
					difficulty++;
				}
			}

			foreach (var preferableSpawnPoint in PreferableSpawnType)
			{
				if (preferableSpawnPoint.weight != 0)
				{
					difficulty++;
				}
			}

			return difficulty;
		}
	}

	[System.Serializable]
	public class RoomPreferences
	{
		public RoomType roomType;
		public int weight;
	}

	[System.Serializable]
	public class SpawnerPreferences
	{
		public ESpawnPointType spawnType;
		public int weight;
	}
}
