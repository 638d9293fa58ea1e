/*
 * Runs a per-character UnityEvent for the previous captain. PersonalizeStation reads the captain
 * index from a global int variable and resolves it to a Character through the character set. It
 * then invokes the action of the first list entry whose character equals that one. A value of -1
 * means there is no previous captain, and nothing runs.
 */
using System;
using System.Collections.Generic;
using RG.Lanterix.Survival;
using UnityEngine;
using UnityEngine.Events;

namespace RG.Lanterix.Menu
{
    public class RoomPersonalisation : MonoBehaviour
    {
        public CharacterSet characterSet;
        public EventEditor.GlobalIntVariable previousCaptain;
        
        [SerializeField] private List<CharacterActionsMenu> actions = new List<CharacterActionsMenu>();
        
        public void PersonalizeStation()
        {
            if (previousCaptain.Value == -1)
                return;
            
            var character = characterSet.GetCharacter(previousCaptain.Value);
            foreach (var characterAction in actions)
            {
                if (characterAction.character.Equals(character))
                {
                    characterAction.action.Invoke();
                    // Stops at the first match, so a second entry for the same character never
                    // runs.
                    break;
                }
            }
        }
    }

    [System.Serializable]
    internal class CharacterActionsMenu
    {
        public Character character;
        public UnityEvent action;
    }
}
