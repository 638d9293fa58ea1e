/*
 * Gates a choice on amounts of consumables. CanSelect checks that each listed consumable can lock
 * its amount, OnSelect locks that amount and OnDeselect unlocks it. All three ask GetTotalAmount
 * for the quantity, so the amount released matches the amount locked.
 */
using System.Collections.Generic;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [CreateAssetMenu(fileName = "New Consumable Action Condition", menuName = "60 Lanterix!/Event Editor/Action Conditions/New Consumable Action Condition")]
    public class ConsumableActionCondition : BaseActionCondition
    {
        [SerializeField]
        private List<ConsumableRemedium> _consumables;

        [SerializeField]
        private float _amount;

        /// <summary>
        /// When true, the amount is scaled separately for each consumable by its ConsumeRatio.
        /// </summary>
        [SerializeField]
        private bool _multiplyByConsumption;

        public List<ConsumableRemedium> Consumables
        {
            get { return _consumables; }
        }

        /// <summary>
        /// Example: with _amount 4 and ConsumeRatio 0.5 this returns 2 when scaling is on, and 4
        /// when it is off.
        /// </summary>
        private float GetTotalAmount(ConsumableRemedium consumable)
        {
            if (_multiplyByConsumption)
            {
                return consumable.StaticData.ConsumeRatio * _amount;
            }

            return _amount;
        }

        public override bool CanSelect()
        {
            bool canSelect = true;

            for (int i = 0; i < _consumables.Count; i++)
            {
                // Compares entry i with every earlier entry, so the list [A, B, A] throws at the
                // second A; the listed consumables must be distinct.
                for (int j = 0; j < i; j++)
                {
                    if (_consumables[j].Equals(_consumables[i]))
                    {
                        throw new UnityException(string.Format("{0} is used more than once in {1} Consumable Action", _consumables[i], name));
                    }
                }

                canSelect &= _consumables[i].CanLock(GetTotalAmount(_consumables[i]));
            }

            return canSelect;
        }

        public override void OnSelect()
        {
            for (int i = 0 ; i < _consumables.Count; i++)
            {
                _consumables[i].Lock(GetTotalAmount(_consumables[i]));
            }
        }

        public override void OnDeselect()
        {
            for (int i = 0 ; i < _consumables.Count; i++)
            {
                _consumables[i].Unlock(GetTotalAmount(_consumables[i]));
            }
        }
    }
}
