/*
 * Sets up the equipment slots of the expedition panel. Initialize locks each ItemSlotController
 * whose RequiredSuitLevel is above the current SuitData level; for example, suit level 1 locks a
 * slot that requires 2. ResetEquipment makes every slot release its item and become empty.
 */
namespace RG.Lanterix.Survival
{
    using UnityEngine;

    public class EquipmentPanelController : MonoBehaviour
    {
        [Header("Data")]
        [Tooltip("Reference to Suit System data scriptable object.")]
        [SerializeField]
        private SuitData _suitData;


        [Header("References")]
        [Tooltip("Reference to select item slots.")]
        [SerializeField]
        private ItemSlotController[] _itemSlotControllers;

        public void Initialize()
        {
            for (int i = 0; i < _itemSlotControllers.Length; i++)
            {
                _itemSlotControllers[i].SetLocked(_itemSlotControllers[i].RequiredSuitLevel > _suitData.SuitLevel);
            }
        }

        public void ResetEquipment()
        {
            for (int i = 0; i < _itemSlotControllers.Length; i++)
            {
                _itemSlotControllers[i].ResetSelectItem();
            }
        }
    }
}
