/*
 * Fills a row of slots for up to four characters from CharacterList and passes slot toggles on to
 * CharacterPanelController. When there are fewer than four characters, the slots at the front are
 * hidden, and the non-captain characters fill the remaining slots in list order. RefreshCharacters
 * decides for each visible slot whether its toggle may change. SetCurrentCharacter passes the
 * toggled slot's character to the panel, or null when the slot is switched off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Survival
{
    public class ExpeditionCharacterSlotsController : MonoBehaviour
    {
        [Header("Data")] [Tooltip("Character List with data about characters.")] [SerializeField]
        private CharacterList _characterList;

        [Header("References")] [Tooltip("List of expedition characters visible in on the ship.")] [SerializeField]
        private List<ExpeditionCharacterSlotController> _expeditionCharacters;

        [Tooltip("Reference to characters panel.")] [SerializeField]
        private CharacterPanelController _characterPanelController;

        /// <summary>
        /// For example, 3 characters with one captain hide slot 0, and the other two go into slots
        /// 1 and 2. With 4 characters, slots 0 to 2 are used, and a non-captain that would need
        /// slot 3 causes a throw.
        /// </summary>
        public void SetAvailableCharacters()
        {
            int disabledSlots = 0;

            if (_characterList.CharactersInGame.Count > 4)
            {
                throw new UnityException("There are to many characters! (More than 4)");
            }

            if (_characterList.CharactersInGame.Count < 4)
            {
                disabledSlots = DisableUnusedSlots();
            }

            // Three or more hidden slots mean there is at most one character, and in that case no
            // slot is filled.
            if (disabledSlots >= 3)
            {
                return;
            }

            int characterIndex = 0;
            for (int j = disabledSlots; characterIndex < _characterList.CharactersInGame.Count; characterIndex++)
            {
                // The captain never gets a slot; j advances only when a character is actually
                // placed.
                if (_characterList.CharactersInGame[characterIndex].RuntimeData.IsCaptain)
                {
                    continue;
                }

                if (j == 3)
                {
                    throw new UnityException("There are to many characters! Are you sure there is a captain?");
                }

                _expeditionCharacters[j].SetVisible(true);
                _expeditionCharacters[j].SetCharacter(_characterList.CharactersInGame[characterIndex]);
                j++;
            }
        }

        private int DisableUnusedSlots()
        {
            // Hides the first 4 minus count slots; for example, 2 characters hide slots 0 and 1.
            // The returned number is also the first slot to fill.
            var disabledSlots = 4 - _characterList.CharactersInGame.Count;

            for (int i = 0; i < disabledSlots; i++)
            {
                _expeditionCharacters[i].SetVisible(false);
            }

            return disabledSlots;
        }

        /// <summary>
        /// Method responsible for refreshing characters and if they can be sent to an expedition.
        /// </summary>
        public void RefreshCharacters()
        {
            for (int i = 0; i < _expeditionCharacters.Count; i++)
            {
                if (_expeditionCharacters[i].gameObject.activeSelf)
                {
                    _expeditionCharacters[i].Interactable = true;
                    // A slot that is already on stays togglable even if its character can no
                    // longer be locked, so that it can still be switched off.
                    _expeditionCharacters[i].Togglable = (_expeditionCharacters[i].Character.CanLock() &&
                                                          !_expeditionCharacters[i].Character.RuntimeData.HasStatusPreventingGoingOnExpeditions()) ||
                                                         _expeditionCharacters[i].IsOn;
                }
            }
        }

        public void SetAllTogglesOff()
        {
            for (int i = 0; i < _expeditionCharacters.Count; i++)
            {
                if (_expeditionCharacters[i].Character)
                {
                    _expeditionCharacters[i].Character.Unlock();
                }

                _expeditionCharacters[i].IsOn = false;
            }
        }

        public void SetCurrentCharacter(ExpeditionCharacterSlotController expeditionCharacterSlotController)
        {
            // Switching a slot off clears the selection through SetCharacter(null), which also
            // unlocks the planned character.
            if (!expeditionCharacterSlotController.IsOn)
            {
                _characterPanelController.SetCharacter(null);
                return;
            }

            if (expeditionCharacterSlotController.Character == null)
            {
                throw new UnityException("Character was not set.");
            }

            _characterPanelController.SetCharacter(expeditionCharacterSlotController.Character);
        }
    }
}
