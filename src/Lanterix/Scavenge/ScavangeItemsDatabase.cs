/*
 * Asset listing the scavengeable items and the character entries, with a random amount range for
 * each. It finds the captain entry and builds a combined list without the captain, which
 * ResetState uses to reset every item's runtime state. Counting helpers skip Soup and resource
 * items. They report how many items are marked available and whether all of them were gathered.
 * They also read the soup total that the achievement and summary code use.
 */
using RG.Lanterix.Survival;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
	[CreateAssetMenu(fileName = "ScavangeItemsDatabase", menuName = "Scavenge/ScavangeItemsDatabase")]
	public class ScavangeItemsDatabase : ScriptableObject
	{
		public ScavangeItemDataEntry[] scavangeItems;
        public ScavangeItemDataEntry[] characterList;
		/// <summary>
		/// Builds a new array on every access: all scavangeItems first, then the character entries
		/// whose item is a non-captain ScavengeCharacterItem.
		/// </summary>
		public ScavangeItemDataEntry[] allScavangeItems {
			get
			{
				var allItems = new List<ScavangeItemDataEntry>();
				allItems.AddRange(scavangeItems);

				foreach(var c in characterList)
				{
					var character = c.scavangeItems.survivalItemRef as ScavengeCharacterItem;
					if(character != null && !character.character.RuntimeData.IsCaptain)
					{
						allItems.Add(c);
					}
				}
				return allItems.ToArray();
			}
		}

		public ScavangeItemData Soup;

		/// <summary>
		/// Returns the first captain in characterList order. If none is found it logs an error and
		/// returns null.
		/// </summary>
		public ScavangeItemDataEntry CaptainCharacter 
		{ 
			get 
			{
				foreach(var c in characterList)
				{
					var character = c.scavangeItems.survivalItemRef as ScavengeCharacterItem;
					if(character != null && character.character.RuntimeData.IsCaptain)
					{
						return c;
					}
				}
				Debug.LogError("Captain not found");
				return null;
			}
		}

		/// <summary>
		/// The captain entry is not in allScavangeItems, so its CreateNewRuntimeData is not called
		/// here.
		/// </summary>
		public void ResetState()
		{
			foreach (var item in allScavangeItems)
			{
				item.scavangeItems.survivalItemRef.CreateNewRuntimeData();
			}
		}

		/// <summary>
		/// Appends to itemIDs without clearing it. Callers that reuse a list must clear it first,
		/// or the later HandsFull check over-counts.
		/// </summary>
		internal int TotalItemsGathered(List<string> itemIDs)
		{
			var radioCount = 0;
			foreach (var item in scavangeItems)
			{
				if (item.scavangeItems == Soup)
				{
					continue;
				}

				var resource = item.scavangeItems.survivalItemRef as ScavangeResource;
				if (resource != null)
				{
					continue;
				}

				if (item.scavangeItems.survivalItemRef.BaseRuntimeData.IsAvailable)
				{
					radioCount++;
					itemIDs.Add(item.scavangeItems.survivalItemRef.BaseStaticData.ItemId);
				}
			}

			return radioCount;
		}

		internal int TotalSoupsGathered()
		{
			// The soup amount is truncated to an int, so 3.9 becomes 3.
			return (int)(Soup.survivalItemRef.BaseRuntimeData as ConsumableRuntimeData).Amount;
		}

		/// <summary>
		/// True when itemIDs holds at least as many entries as there are non-soup, non-resource
		/// items. For example, 6 such items need 6 IDs.
		/// </summary>
		public bool CheckHandsFullAchievement(List<string> itemIDs)
		{
			var itemsCount = 0;
			foreach (var item in scavangeItems)
			{
				if (item.scavangeItems == Soup)
				{
					continue;
				}

				var resource = item.scavangeItems.survivalItemRef as ScavangeResource;
				if (resource != null)
				{
					continue;
				}

				itemsCount++;
			}

			return itemIDs.Count >= itemsCount;
		}
	}

	[Serializable]
	public class ScavangeItemDataEntry
	{
		public ScavangeItemData scavangeItems;
		public IntRange amount;

		/// <summary>
		/// Each call draws a new random value from the range.
		/// </summary>
		public int GetAmount()
		{
			return amount.RandomValue;
		}
	}
}
