/*
 * Holds six serialized character sprites. Each getter asks Common.ContentManager for a sprite with
 * the same name as the serialized one, and returns the serialized sprite when the lookup gives
 * null. A name match there therefore replaces the assigned asset.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace RG.Lanterix.Survival {
    [System.Serializable]
    public class CharacterIcons {
        /// <summary>
        /// FormerlySerializedAs lets data stored under the names JournalIcon, CursorIcon and so on
        /// load into these private fields.
        /// </summary>
        [SerializeField] [FormerlySerializedAs("JournalIcon")] private Sprite _journalIcon;
        [SerializeField] [FormerlySerializedAs("CursorIcon")] private Sprite _cursorIcon;
        [SerializeField] [FormerlySerializedAs("ButtonIcon")] private Sprite _buttonIcon;
        [SerializeField] [FormerlySerializedAs("DeadIcon")] private Sprite _deadIcon;
        [SerializeField] [FormerlySerializedAs("DisabledIcon")] private Sprite _disabledIcon;
        [SerializeField] [FormerlySerializedAs("PortraitIcon")] private Sprite _portraitIcon;

        /// <summary>
        /// The lookup uses the serialized sprite's name, so the field has to be assigned for the
        /// getter to work; each of the getters follows this same pattern.
        /// </summary>
        public Sprite JournalIcon {
            get {
                var sprite = Common.ContentManager.GetSprite(_journalIcon.name);
                if (sprite != null) {
                    return sprite;
                }

                return _journalIcon;
            }
        }

        public Sprite CursorIcon {
            get {
                var sprite = Common.ContentManager.GetSprite(_cursorIcon.name);
                if (sprite != null) {
                    return sprite;
                }

                return _cursorIcon;
            }
        }

        public Sprite ButtonIcon {
            get {
                var sprite = Common.ContentManager.GetSprite(_buttonIcon.name);
                if (sprite != null) {
                    return sprite;
                }

                return _buttonIcon;
            }
        }

        public Sprite DeadIcon {
            get {
                var sprite = Common.ContentManager.GetSprite(_deadIcon.name);
                if (sprite != null) {
                    return sprite;
                }

                return _deadIcon;
            }
        }

        public Sprite DisabledIcon {
            get {
                var sprite = Common.ContentManager.GetSprite(_disabledIcon.name);
                if (sprite != null) {
                    return sprite;
                }

                return _disabledIcon;
            }
        }

        public Sprite PortraitIcon {
            get {
                var sprite = Common.ContentManager.GetSprite(_portraitIcon.name);
                if (sprite != null) {
                    return sprite;
                }

                return _portraitIcon;
            }
        }
    }
}
