/*
 * Gates a choice on a fixed list of characters. The choice is selectable when every character can
 * be locked and none has a status that prevents selection in event choices; selecting locks all of
 * them and deselecting unlocks them.
 */
using System.Collections.Generic;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [CreateAssetMenu(fileName = "New Character Action Condition", menuName = "60 Lanterix!/Event Editor/Action Conditions/New Character Condition")]
    public class CharacterActionCondition : BaseActionCondition
    {
        [SerializeField]
        private List<Character> _characters;

        public override bool CanSelect()
        {
            // Starts true, so an empty list is selectable. The &= keeps checking every character
            // after one fails, while && skips the status test for a character that cannot lock.
            bool canSelect = true;

            for (int i = 0 ; i < _characters.Count; i++)
            {
                canSelect &= _characters[i].CanLock() && _characters[i].RuntimeData.HasStatusPreventingSelectionInEventChoices() == false;
            }

            return canSelect;
        }
        
        public override void OnSelect()
        {
            for (int i = 0; i < _characters.Count; i++)
            {
                _characters[i].Lock();
            }
        }

        public override void OnDeselect()
        {
            for (int i = 0; i < _characters.Count; i++)
            {
                _characters[i].Unlock();
            }
        }
    }
}
