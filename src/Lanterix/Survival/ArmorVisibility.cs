using UnityEngine;

namespace RG.Lanterix.Survival
{
    /// <summary>
    /// This is the Visibility script concerning the Environment suit section where all the icons are regarding the armors visibility. 
    /// </summary>
    public class ArmorVisibility : ItemVisibility
    {
        [SerializeField] private SuitSystemView _suitSystemView = default; //The main section for the Environment suit system, hold references to the 2 different also is_on boolean bool visibility. this class is one of them. _environmentSuitView is the 'other'
        [SerializeField] private SurvivalItemSceneReference[] _itemContainersWithoutSuitSystemOn = default; //List of containers where item visibility is separated in different containers.
        [SerializeField] private GameObject _armorWithSuit = default; //The armor Icons and their below container for the Environment Suit section that are visible when the suit is turned ON, therefore the suit can protect the player. this object is the reference of all those Icon and containers.
        [SerializeField] private GameObject _armorWithoutSuit = default; //The armor Icons and their below container for the Environment Suit section that are visible when the suit is turned OFF. this object is the reference of all those Icon and containers.

        public override void RefreshDisplay()
        {
            // With the suit system visible, the base item display is used. Otherwise the no-suit
            // icon set is shown and driven below.
            if (_suitSystemView.Visible == true)
            {
                _armorWithSuit.SetActive(true);
                _armorWithoutSuit.SetActive(false);

                base.RefreshDisplay();
            }
            else
            {
                _armorWithSuit.SetActive(false);
                _armorWithoutSuit.SetActive(true);

                RefreshDisplayWithoutSuitSystemOn();
            }
        }

        private void RefreshDisplayWithoutSuitSystemOn()
        {
            SetItemVisibilityWithoutSuitSystemOn(_item.BaseRuntimeData.IsAvailable);
        }

        private void SetItemVisibilityWithoutSuitSystemOn(bool active)
        {
            Item item = _item as Item;

            bool isDamaged = false;

            if (item != null)
            {
                isDamaged = item.RuntimeData.IsDamaged;
            }

            // Container 0 is the empty-state icon, shown only while the item is unavailable.
            _itemContainersWithoutSuitSystemOn[0].SetActive(!active, false);

            for (int i = 1; i < _itemContainersWithoutSuitSystemOn.Length; i++)
            {
                // Containers from index 1 up map to item levels, so only the one matching the
                // current level is shown, and only while available. Damage is read only for an
                // Item subtype.
                _itemContainersWithoutSuitSystemOn[i].SetActive(i == _item.BaseRuntimeData.Level && active, isDamaged);
            }
        }
    }
}
