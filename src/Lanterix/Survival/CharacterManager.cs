/*
 * A scene component that gives access to the shared CharacterList and the character status list
 * through a static instance. On Awake it becomes that instance and strips from the captain any
 * needs a captain can't have. On enable it registers the list with I2 Localization. On Start it
 * requires at least one living character, makes the first living one the only captain, and records
 * the starting crew size.
 */
using RG.Core.Base;
using UnityEngine;

namespace RG.Lanterix.Survival {
    public class CharacterManager : RGMonoBehaviour {
        private static CharacterManager _instance;

        [SerializeField] private CharacterList _characterList;

        [SerializeField] private EventEditor.VariableReferenceList _variableList;
        [SerializeField] private Common.CharacterStatusList _characterStatusList;

        /// <summary>
        /// When no instance is set, it falls back to a scene search, and it can still return null
        /// after logging an error.
        /// </summary>
        public static CharacterManager Instance {
            get {
                if (_instance == null) {
                    FindInstanceInScene();
                }

                return _instance;
            }
        }

        private static void FindInstanceInScene() {
            _instance = FindObjectOfType<CharacterManager>();
            if (_instance == null) {
                Debug.LogError("No CharacterManager in scene!");
            }
        }

        /// <summary>
        /// A later copy destroys only this component, not its GameObject.
        /// </summary>
        protected override void CustomAwake() {
            if (_instance == null) {
                _instance = this;
            } else if (_instance != this) {
                Debug.LogWarning("Duplicate instance of CharacterManager detected! Removing " + gameObject.name);
                Destroy(this);
            }

            // This runs in Awake, before CustomStart reassigns the captain, so it relies on the
            // captain flags already set on the list.
            _characterList.RemoveForbiddenNeedsFromCaptain();
        }

        public void OnEnable() {
            RegisterDevToolsCommands();
            _characterList.RegisterInI2Loc();
        }

        public void OnDisable() {
            UnregisterDevToolsCommands();
        }

        /// <summary>
        /// Throws when no character is alive. Otherwise it clears every living character's captain
        /// flag and flags the first living one in list order, and only then stores the starting
        /// crew count.
        /// </summary>
        protected override void CustomStart() {
            var characters = _characterList.GetLiveCharacters();
            if (characters.Count == 0) {
                throw new UnityException("No live characters in CharacterList in survival scene!");
            }

            for (int i = 0; i < characters.Count; ++i) {
                characters[i].RuntimeData.IsCaptain = false;
            }

            characters[0].RuntimeData.IsCaptain = true;

            _characterList.SetStartingData();
        }

        public CharacterList GetCharacterList() {
            return _characterList;
        }

        public Common.CharacterStatusList GetCharacterStatusList() {
            return _characterStatusList;
        }

        private void RegisterDevToolsCommands() {
        }

        private void UnregisterDevToolsCommands() {
        }
    }
}
