/*
 * Shows the scene object that matches an item's state. Each container stands for one level, and
 * only the container for the current level is shown, in its normal or damaged version, while the
 * item is available. The display refreshes on start and through an end-of-day callback that is
 * removed on destroy.
 */
using UnityEngine;

namespace RG.Lanterix.Survival
{
    public class ItemVisibility : MonoBehaviour
    {
        [SerializeField]
        private EndOfDayListenerList _endOfDay;
        [SerializeField]
        protected IItem _item;
        [SerializeField]
        protected SurvivalItemSceneReference[] _itemContainers;

        private void Start()
        {
            _endOfDay.RegisterOnEndOfDay(RefreshVisibility, "Visuals", 4, this, true);
            SetItemActive(_item.BaseRuntimeData.IsAvailable);
            RefreshDisplay();
        }

        public void RefreshVisibility()
        {
            RefreshDisplay();
        }

        public virtual void RefreshDisplay()
        {
            SetItemActive(_item.BaseRuntimeData.IsAvailable);
        }

        private void SetItemActive(bool active)
        {
            bool damaged = false;
            Item item = _item as Item;
            if (item != null)
            {
                damaged = item.RuntimeData.IsDamaged;
            }

            for (int i = 0; i < _itemContainers.Length; i++)
            {
                // Container i stands for level i + 1: at level 2 only index 1 is shown, and every
                // container is hidden while the item is unavailable.
                _itemContainers[i].SetActive(i + 1 == _item.BaseRuntimeData.Level && active, damaged);
            }
        }

        private void OnDestroy()
        {
            _endOfDay.UnregisterOnEndOfDay(RefreshVisibility, "Visuals");
        }
    }

    [System.Serializable]
    public class SurvivalItemSceneReference
    {
        public GameObject Normal;
        public GameObject Damaged;

        public void SetActive(bool active, bool damaged)
        {
            // Unity's bool check skips unassigned objects; both objects go inactive when active is
            // false.
            if (Normal)
            {
                Normal.SetActive(!damaged && active);
            }

            if (Damaged)
            {
                Damaged.SetActive(damaged && active);
            }
        }
    }
}
