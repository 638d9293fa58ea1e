/*
 * Lets one equipment slot step through ItemList to choose an item for the planned expedition.
 * Choosing an item adds it to the shared PlannedExpeditionData.ExpeditionItems and locks it.
 * Releasing an item removes it from that list and unlocks it, so another slot skips any item that
 * is already taken. _currentItemIndex tracks the chosen position in the list, with -1 meaning an
 * empty slot, and SetNextItem and SetPreviousItem scan from it. A slot locked because of an
 * insufficient suit level releases its item and stays empty.
 */
namespace RG.Lanterix.Survival
{
    using RG.Core.Base;
    using UnityEngine;
    using UnityEngine.Assertions;
    using UnityEngine.UI;

    public class ItemSlotController : MonoBehaviour
    {
        [Header("Data")]
        [Tooltip("List of available items.")]
        [SerializeField]
        private ItemList _itemList;

        [Tooltip("Expedition Data scriptable object holding informations about expedition system.")]
        [SerializeField]
        private ExpeditionData _expeditionData;

        [Tooltip("Suit System level required to have this point available.")]
        [SerializeField]
        private int _requiredSuitLevel;

        [Tooltip("Sprite for no item selected.")]
        [SerializeField]
        private Sprite _noItemSprite;

        [Header("References")]
        [Tooltip("Game Object with elements that are displayed when this item slot is locked because insufficient suit level.")]
        [SerializeField]
        private GameObject _locked;

        [Tooltip("Game Object with elements that are displayed when this item slot is unlocked.")]
        [SerializeField]
        private GameObject _unlocked;

        [Tooltip("Field for displaying item icon.")]
        [SerializeField]
        private Image _itemImage;

        [SerializeField]
        [HideInInspector]
        private IItem _item;

        [SerializeField]
        [HideInInspector]
        private int _currentItemIndex = -1;

        public int RequiredSuitLevel => _requiredSuitLevel;
        public int CurrentItemIndex => _currentItemIndex;

        public void ResetSelectItem()
        {
            UnlockCurrentItem();
            ClearSlot();
        }

        /// <summary>
        /// The current item is released first, so during the scan it is neither in ExpeditionItems
        /// nor locked. The scan starts after the current index and does not wrap. If nothing usable
        /// remains, the slot clears to -1 and the next call starts again from index 0. For example,
        /// with 5 items, the current one at 2 and items 3 and 4 unusable, the slot becomes empty.
        /// </summary>
        public void SetNextItem()
        {
            UnlockCurrentItem();

            for (int i = _currentItemIndex + 1; i < _itemList.Items.Count; i++)
            {
                //Don't select damaged items
                var item = _itemList.Items[i] as Item;
                if (item != null && item.RuntimeData.IsDamaged)
                    continue;

                // An item is taken only if it is available, not already chosen by another slot,
                // and lockable.
                if (_itemList.Items[i].BaseRuntimeData.IsAvailable &&
                    !_expeditionData.RuntimeData.PlannedExpeditionData.ExpeditionItems.Contains(_itemList.Items[i])
                    && _itemList.Items[i].IsLockable())
                {
                    _item = _itemList.Items[i];
                    _itemImage.sprite = _item.BaseStaticData.IconJournal;
                    _currentItemIndex = i;

                    AddItemToExpeditionItems(_item);
                    _item.Lock();

                    return;
                }
            }

            ClearSlot();
        }

        public void SetPreviousItem()
        {
            UnlockCurrentItem();

            // An empty slot starts the backward scan from the last item; for example, 5 items
            // start at index 4.
            if (_currentItemIndex == -1)
            {
                _currentItemIndex = _itemList.Items.Count;
            }

            for (int i = _currentItemIndex - 1; i >= 0; i--)
            {
                //Don't select damaged items
                var item = _itemList.Items[i] as Item;
                if (item != null && item.RuntimeData.IsDamaged)
                    continue;

                if (_itemList.Items[i].BaseRuntimeData.IsAvailable &&
                    !_expeditionData.RuntimeData.PlannedExpeditionData.ExpeditionItems.Contains(_itemList.Items[i])
                    && _itemList.Items[i].IsLockable())
                {
                    _item = _itemList.Items[i];
                    _itemImage.sprite = _item.BaseStaticData.IconJournal;
                    _currentItemIndex = i;

                    AddItemToExpeditionItems(_item);
                    _item.Lock();

                    return;
                }
            }

            ClearSlot();
        }

        private void AddItemToExpeditionItems(IItem item)
        {
            _expeditionData.RuntimeData.PlannedExpeditionData.ExpeditionItems.Add(item);
        }

        private void RemoveItemFromExpeditionItems(IItem item)
        {
            _expeditionData.RuntimeData.PlannedExpeditionData.ExpeditionItems.Remove(item);
        }

        /// <summary>
        /// Locking the slot also releases the item it holds, so that item goes back to the pool for
        /// other slots.
        /// </summary>
        public void SetLocked(bool locked)
        {
            _unlocked.SetActive(!locked);
            _locked.SetActive(locked);

            if (locked)
            {
                UnlockCurrentItem();
                ClearSlot();
            }
        }

        /// <summary>
        /// Resets only the slot's own view and index. It does not remove the item from
        /// ExpeditionItems or unlock it, so callers release the item first.
        /// </summary>
        private void ClearSlot()
        {
            _item = null;
            _itemImage.sprite = _noItemSprite;
            _currentItemIndex = -1;
        }

        private void UnlockCurrentItem()
        {
            if (_item != null)
            {
                RemoveItemFromExpeditionItems(_item);
                _item.Unlock();
            }
        }
    }
}
