/*
 * Combines several action conditions into one. The choice is selectable only when every child is,
 * and selecting or deselecting is passed to each child in list order. While checking, CanSelect
 * also enforces that no resource type and no consumable is claimed twice across the children, and
 * throws a UnityException if one is. A null child list counts as selectable and has no effect.
 */
using System.Collections.Generic;
using UnityEngine;
using RG.Lanterix.Survival;

namespace RG.Lanterix.EventEditor
{
    [CreateAssetMenu(fileName = "New Multiple Action Condition", menuName = "60 Lanterix!/Event Editor/Action Conditions/New Multiple Action Condition")]
    public class MultipleActionCondition : BaseActionCondition
    {
        [SerializeField]
        private List<BaseActionCondition> _actionConditions;

        /// <summary>
        /// Scratch lists of the Guids seen during one CanSelect call; they are cleared at its
        /// start, so they carry nothing between calls.
        /// </summary>
        private readonly List<string> _resourceActionConditionsAmount = new List<string>();
        private readonly List<string> _consumableActionConditionsAmount = new List<string>();
        
        public override bool CanSelect()
        {
            if (_actionConditions == null) return true;

            bool canSelect = true;
            
            _resourceActionConditionsAmount.Clear();
            _consumableActionConditionsAmount.Clear();

            for (int i = 0; i < _actionConditions.Count ; i++)
            {
                // Only direct children of these two types are checked for duplicates. A nested
                // MultipleActionCondition matches neither cast; it runs its own check when its
                // CanSelect is called.
                ResourceActionCondition resourceActionCondition = _actionConditions[i] as ResourceActionCondition;
                ConsumableActionCondition consumableActionCondition = _actionConditions[i] as ConsumableActionCondition;

                if (resourceActionCondition != null)
                {
                    if (_resourceActionConditionsAmount.Contains(resourceActionCondition.Resource.Resource.Guid) == false)
                    {
                        _resourceActionConditionsAmount.Add(resourceActionCondition.Resource.Resource.Guid);
                    }
                    else
                    {
                        throw new UnityException(string.Format("{0} Action Condition has multiple usages of the same Resource type object. It's not allowed.", name));
                    }
                }
                else if (consumableActionCondition != null)
                {
                    List<ConsumableRemedium> tmpList = consumableActionCondition.Consumables;

                    // Guids are gathered across all consumable children, so the same consumable
                    // listed in two different children also throws here, not only a repeat within
                    // one list.
                    for (int j = 0 ; j < consumableActionCondition.Consumables.Count; j++)
                    {
                        if (_consumableActionConditionsAmount.Contains(tmpList[j].Guid) == false)
                        {
                            _consumableActionConditionsAmount.Add(tmpList[j].Guid);
                        }
                        else
                        {
                            throw new UnityException(string.Format("{0} Action Condition multiple usages of the same Consumable type object. It's not allowed.", name));
                        }
                    }
                }

                // The duplicate check for child i runs before that child's CanSelect, and &= still
                // calls CanSelect on every child after one returns false. Example: with two
                // resource children for the same resource type, the throw comes at the second
                // child, after the first child's CanSelect has already run.
                canSelect &= _actionConditions[i].CanSelect();
            }

            return canSelect;
        }

        public override void OnSelect()
        {
            if (_actionConditions == null) return;

            for (int i = 0; i < _actionConditions.Count; i++)
            {
                _actionConditions[i].OnSelect();
            }
        }

        public override void OnDeselect()
        {
            if (_actionConditions == null) return;

            for (int i = 0; i < _actionConditions.Count; i++)
            {
                _actionConditions[i].OnDeselect();
            }
        }
    }
}
