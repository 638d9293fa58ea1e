/*
 * Asset that bundles one cadet's localized bio and personal goal, face and posture sprites, and
 * the references CadetPanelIcon needs to show the cadet and make it captain.
 */
using RG.Lanterix.EventEditor;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.Menu {
    [CreateAssetMenu(fileName = "Character", menuName = "RGCore/Menu/CadetCharacter")]
    public class CadetPanelCharacter : ScriptableObject {
		public I2.Loc.LocalizedString bio;
		public I2.Loc.LocalizedString personalGoal;
        public Sprite faceBlack;
        public Sprite faceColor;
        public Sprite posture;
        public Character character;
        public CharacterList allCharacters;
        public GlobalIntVariable previousCaptain;
    }
}
