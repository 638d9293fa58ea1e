/*
 * Shows one crew member's portrait and name, or a locked placeholder. On request it also makes
 * that member the sole captain: SetCaptain clears the captain flag on every character in the list,
 * marks this one, stores its id in the shared previous-captain variable and asks the hand cursor,
 * if one exists, to refresh its captain display.
 */
using UnityEngine;
using RG.Lanterix.Survival;
using RG.Lanterix.Common;
using UnityEngine.UI;
using TMPro;
using RG.Lanterix.EventEditor;
using UnityEngine.Events;

namespace RG.Lanterix.Menu {
    public class CadetIcon : MonoBehaviour {
        public Image image;
        public TextMeshProUGUI nameText;
        public Character character;
        public GlobalBoolVariable isCharAvailable;
        public CharacterList allCharacters;
        [SerializeField]
        private GlobalIntVariable previousCaptain;

        public void SetValues() {
            if (isCharAvailable.Value) {
                image.sprite = character.StaticData.Icons.ButtonIcon;
                nameText.text = character.StaticData.Name;
            } else {
                // A locked entry clears the sprite instead of keeping the previous one.
                image.sprite = null;
                nameText.text = "Locked";
            }
        }

        /// <summary>
        /// Values are read only here unless SetValues is called again, so a later change in
        /// availability shows only after another call.
        /// </summary>
        private void Start() {
            SetValues();
        }


        public void SetCaptain() {
            foreach (Character ch in allCharacters.AllCharacters) {
                ch.RuntimeData.IsCaptain = false;
            }

            character.RuntimeData.IsCaptain = true;
            previousCaptain.Value = allCharacters.GetCharacterSet.GetCharacterId(character);

            if(Singleton<HandCursor>.Instance != null) {
                Singleton<HandCursor>.Instance.RefreshCaptainCursor();
            }
        }
    }
}
