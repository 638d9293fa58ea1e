/*
 * Describes one crafting action: its type plus the item or ship system it targets. Code that reads
 * it checks Item before System.
 */
using System;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    [Serializable]
    public class OngoingCraftingActionData
    {
        #region Fields

        [SerializeField] private EPlannedCraftingAction _plannedCraftingAction;
        [SerializeField] private IItem _item;
        [SerializeField] private ShipSystem _system;


        #endregion

        #region Properties

        public EPlannedCraftingAction PlannedCraftingAction
        {
            get => _plannedCraftingAction;
            set => _plannedCraftingAction = value;
        }

        public IItem Item
        {
            get => _item;
            set => _item = value;
        }

        public ShipSystem System
        {
            get => _system;
            set => _system = value;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Makes a new wrapper with the same action type and the same Item and System references,
        /// so the referenced objects are shared, but reassigning a property on one copy later does
        /// not affect the other.
        /// </summary>
        public OngoingCraftingActionData Clone()
        {
            return new OngoingCraftingActionData
            {
                Item = Item,
                System = System,
                PlannedCraftingAction = PlannedCraftingAction
            };
        }

        #endregion
    }
}
