/*
 * Holds one consumable's mutable state: its current amount and the part of it reserved as planned
 * consumption, with availability derived from the amount.
 */
using System;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    /// <summary>
    /// Holds runtime data for consumables. These properties are changing when consumble objects are serialized / deserialized.
    /// </summary>
    [Serializable]
    public class ConsumableRuntimeData : IItemRuntimeData
    {
        [SerializeField]
        private float _amount;
        [SerializeField]
        private float _plannedConsumption;
        
        //------------------ PROPERTIES ------------------//

        public float Amount { get { return _amount; } set { _amount = value; } }
        public float PlannedConsumption 
        { 
            get { return _plannedConsumption; }
            set 
            {
                // Clamps into 0..Amount using the amount at the moment of the set. For example,
                // with Amount 3, setting 5 stores 3 and setting -1 stores 0. Changing Amount later
                // does not re-clamp.
                if (value > _amount)
                {
                    _plannedConsumption = _amount;
                }
                else if(value < 0)
                {
                    _plannedConsumption = 0;
                }
                else
                {
                    _plannedConsumption = value;
                }
            }
        }
        /// <summary>
        /// Available means any amount above zero; the setter throws, so availability cannot be set
        /// directly.
        /// </summary>
        public override bool IsAvailable { get { return _amount > 0f; } set { throw new UnityException("Cannot use this setter in Consumable object"); } }
    }
}
