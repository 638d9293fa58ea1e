/*
 * Gates a choice on a list of items. The choice is selectable when every item is lockable and
 * currently available; selecting locks all of the items and deselecting unlocks them.
 */
using System.Collections.Generic;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [CreateAssetMenu(fileName = "New Item Action Condition", menuName = "60 Lanterix!/Event Editor/Action Conditions/New Item Action Condition")]
    public class ItemActionCondition : BaseActionCondition
    {
        [SerializeField]
        private List<IItem> _items;

        public override bool CanSelect()
        {
            // An empty list yields true, and &= still evaluates every item after one fails.
            bool canSelect = true;

            for (int i = 0 ; i < _items.Count; i++)
            {
                // The availability check is skipped for an item that is not lockable, because &&
                // short-circuits.
                canSelect &= _items[i].IsLockable() && _items[i].BaseRuntimeData.IsAvailable;
            }

            return canSelect;
        }
        
        public override void OnSelect()
        {
            for (int i = 0; i < _items.Count; i++)
            {
                _items[i].Lock();
            }
        }

        public override void OnDeselect()
        {
            for (int i = 0; i < _items.Count; i++)
            {
                _items[i].Unlock();
            }
        }
    }
}
