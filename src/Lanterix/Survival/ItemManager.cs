/*
 * Scene singleton that hands out the shared item list and player resources and looks up items by
 * ID.
 */
using RG.Lanterix.Common;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    public class ItemManager : Singleton<ItemManager>
    {
        [SerializeField]
        private ItemList _itemList;
        [SerializeField]
        private PlayerResources _playerResources;
        [SerializeField]
        private int _itemDurabilityUsage = 1;

        /// <summary>
        /// Reads the configured value through Instance, so the singleton must exist.
        /// </summary>
        public static int ITEM_DURABAILITY_USAGE
        {
            get { return Instance._itemDurabilityUsage; }
        }

        /// <summary>
        /// Uses the same scan as ItemList.GetItemOfId, but a missing ID throws UnityException
        /// instead of returning null.
        /// </summary>
        public IItem GetItem(string id)
        {
            for (int i = 0; i < _itemList.Items.Count; i++)
            {
                if (_itemList.Items[i].BaseStaticData.ItemId.Equals(id))
                {
                    return _itemList.Items[i];
                }
            }

            throw new UnityException(string.Format("Item: {0} not found on the item list", id));
        }

        public PlayerResources GetPlayerResources()
        {
            return _playerResources;
        }

        public ItemList GetItemList()
        {
            return _itemList;
        }
    }
}
