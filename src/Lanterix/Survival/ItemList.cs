/*
 * Asset holding the full list of items. It offers a lookup by item ID and filters that collect the
 * entries of one concrete item type.
 */
using RG.Core.Base;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    [CreateAssetMenu(menuName = "60 Lanterix!/Crafting/New Item list", fileName = "New Item list")]
    public class ItemList : RGScriptableObject
    {
        public List<IItem> Items;

        public IItem GetItemOfId(string id)
        {
            // Linear scan that returns the first item whose ID matches, or null if none does.
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].BaseStaticData.ItemId.Equals(id))
                {
                    return Items[i];
                }
            }

            return null;
        }

        public List<Item> GetItems()
        {
            // Each call builds a new list, so callers can change it without touching Items.
            var list = new List<Item>();
            for (int i = 0; i < Items.Count; i++)
            {
                // The is check also accepts subclasses of Item; the other filters work the same
                // way for their own types.
                if (Items[i] is Item)
                {
                    list.Add((Item)Items[i]);
                }
            }
            return list;
        }

        public List<Remedium> GetRemedies()
        {
            var list = new List<Remedium>();
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i] is Remedium)
                {
                    list.Add((Remedium)Items[i]);
                }
            }
            return list;
        }

        public List<ConsumableRemedium> GetConsumableRemedies()
        {
            var list = new List<ConsumableRemedium>();
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i] is ConsumableRemedium)
                {
                    list.Add((ConsumableRemedium)Items[i]);
                }
            }
            return list;
        }
    }
}
