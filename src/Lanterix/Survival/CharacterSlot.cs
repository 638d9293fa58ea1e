/*
 * Puts one character's visual body into a scene slot and lets the player open rationing for it.
 * The character comes either from a forced choice or from an index into the shared character list.
 * The body is spawned as a child from the character's prefab, offset per character, optionally
 * moved to another sorting layer, and paired with that character's voice-over. List changes only
 * mark the body stale; the actual rebuild waits for the end-of-day callback, which also refreshes
 * the body's display. Clicks, and gamepad selection when enabled, go through ShowRationing.
 */
using RG.Core.Base;
using RG.Lanterix.Common;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    public class CharacterSlot : RGMonoBehaviour, IRefreshInteractable
    {

        #region Inspector Fields
        /// <summary>
        /// ShowRationing and RefreshInteractable always read the character at this index, whether
        /// or not a forced character is used.
        /// </summary>
        [SerializeField]
        [Range(0, 3)]
        private int _characterIndex;
        [SerializeField]
        private CharacterList _characterList;
        [SerializeField]
        private string _sortingLayerNameForBody;

        [SerializeField]
        private bool _useForcedCharacter;

        [Tooltip("If Use Forced Character is true, this characters body will be chosen" +
            "for this slot if it is present in the Character List. In that case it can't be null.")]
        [SerializeField]
        private Character _forcedCharacter;

        [Tooltip("This is auto-filled on start\n" +
            "basing on chosen Character Index or Forced Character and Character List.")]
        [SerializeField]
        private CharacterBody _characterBody;

        [SerializeField]
        private EndOfDayListenerList _endOfDayListenerList;
        [SerializeField]
        private List<CharacterPosition> _posForCharacters;
        [SerializeField]
        private WindowView _rationingWindowView;
        #endregion

        #region Private fields
        /// <summary>
        /// Found among children the first time it is needed, then reused.
        /// </summary>
        private GamepadButton _gamepadButton;

        /// <summary>
        /// Set when the list changes and cleared at the end of each setup, so the body is rebuilt
        /// at most once per change.
        /// </summary>
        private bool _isSetupRequired = true; 
        #endregion

        [SerializeField]
        private bool _useGamepadButton = true;

        private void OnMouseUpAsButton()
        {
            ShowRationing();
        }

        /// <summary>
        /// Each guard returns silently. The window opens only when both the window and the list
        /// exist, the indexed character has no status preventing rationing, the game is not ending,
        /// and the hand cursor reports no pointer over a game object.
        /// </summary>
        public void ShowRationing()
        {
            if (_rationingWindowView == null || _characterList == null ||
                    _characterList.CharactersInGame[_characterIndex].RuntimeData.HasStatusPreventingRationing())
            {
                return;
            }
            if (EndGameManager.Instance.GetEndGameData().RuntimeData.ShouldEndGame)
            {
                return;
            }
            if (!Singleton<HandCursor>.Instance.IsPointerOverGameObject())
            {
                _rationingWindowView.Show();
            }
        }
        /// <summary>
        /// Both registrations here are undone in OnDestroy. The body is built once right away so
        /// the slot is not empty before the first end of day.
        /// </summary>
        protected override void CustomStart()
        {
            _endOfDayListenerList.RegisterOnEndOfDay(OnEndOfDay, "Visuals", 1, this, true);
            _characterList.RegisterCharacterListChangedListener(OnCharacterListChanged);
            SetupCharacterBody();
        }

        /// <summary>
        /// Interactability is refreshed only while the gamepad panel is interactable.
        /// </summary>
        public void OnCharacterListChanged()
        {
            _isSetupRequired = true;
            if (_useGamepadButton)
            {
                if (_gamepadButton == null)
                {
                    _gamepadButton = GetComponentInChildren<GamepadButton>();
                }
                if (_gamepadButton.Panel.Interactable)
                {
                    RefreshInteractable();
                }
            }
        }

        /// <summary>
        /// Always destroys the current body before spawning a replacement. A forced character
        /// absent from the list, or an index at or past the list's count, leaves the slot without a
        /// new body. Setup is still marked done in that case, so it is not retried until the list
        /// changes again.
        /// </summary>
        private void SetupCharacterBody()
        {
            if (_characterBody != null)
            {
                Destroy(_characterBody.gameObject);
            }
            if (_useForcedCharacter)
            {
                if (_characterList.CharactersInGame.Contains(_forcedCharacter))
                {
                    var offset = GetOffsetForCharacters(_forcedCharacter);
                    _characterBody = Instantiate(_forcedCharacter.StaticData.BodyPrefab, transform).GetComponent<CharacterBody>();
                    _characterBody.transform.localPosition = new Vector3(offset.x, offset.y, offset.z);
                    // An empty name skips the override, leaving whatever layer the prefab has.
                    if (!string.IsNullOrEmpty(_sortingLayerNameForBody))
                    {
                        _characterBody.SetBodySortingLayer(_sortingLayerNameForBody);
                    }
                    _characterBody.UpdateDisplayedCharacter();
                    SetSoundSlot();
                }
            }
            else
            {
                if (_characterIndex < _characterList.GetCharacterCount())
                {
                    var offset = GetOffsetForCharacters(_characterList.CharactersInGame[_characterIndex]);
                    _characterBody = Instantiate(_characterList.CharactersInGame[_characterIndex].StaticData.BodyPrefab, transform).GetComponent<CharacterBody>();
                    _characterBody.transform.localPosition = new Vector3(offset.x, offset.y, offset.z);
                    if (!string.IsNullOrEmpty(_sortingLayerNameForBody))
                    {
                        _characterBody.SetBodySortingLayer(_sortingLayerNameForBody);
                    }
                    _characterBody.UpdateDisplayedCharacter();
                    SetSoundSlot();
                }
            }
            _isSetupRequired = false;
        }

        /// <summary>
        /// Takes the voice-over from the same character the body was built from. It does nothing
        /// when this object has no OnSpriteClickedSoundPlayer.
        /// </summary>
        private void SetSoundSlot()
        {
            var soundPlayer = GetComponent<OnSpriteClickedSoundPlayer>();
            if (soundPlayer != null)
            {
                if (_useForcedCharacter)
                {
                    soundPlayer.SoundSlot = _forcedCharacter.StaticData.VoiceOver;
                }
                else
                {
                    soundPlayer.SoundSlot = _characterList.CharactersInGame[_characterIndex].StaticData.VoiceOver;
                }
            }
        }

        private void OnDestroy()
        {
            _endOfDayListenerList.UnregisterOnEndOfDay(OnEndOfDay, "Visuals");
            _characterList.UnregisterCharacterListChangedListener(OnCharacterListChanged);
        }

        /// <summary>
        /// Rebuilds the body first if the list changed since the last setup, then refreshes
        /// whichever body exists.
        /// </summary>
        public void OnEndOfDay()
        {
            if (_isSetupRequired)
            {
                SetupCharacterBody();
            }
            if (_characterBody != null)
            {
                _characterBody.UpdateDisplayedCharacter();
            }
        }

        /// <summary>
        /// Returns the first configured position whose character matches. It returns the zero
        /// vector when there is no list or no matching entry.
        /// </summary>
        private Vector3 GetOffsetForCharacters(Character character)
        {
            if (_posForCharacters == null)
            {
                return Vector3.zero;
            }
            for (int i = 0; i < _posForCharacters.Count;i++)
            {
                if (_posForCharacters[i].Character == character)
                {
                    return _posForCharacters[i].Position;
                }
            }    
            return Vector3.zero;
        }

        /// <summary>
        /// The selectable is enabled only when the index is within the list and that character is
        /// drawn on the ship; otherwise it is disabled.
        /// </summary>
        public void RefreshInteractable()
        {
            if (_gamepadButton == null)
            {
                _gamepadButton = GetComponentInChildren<GamepadButton>();
            }
            if (_characterIndex < _characterList.GetCharacterCount())
            {
                _gamepadButton.Selectable.interactable = _characterList.CharactersInGame[_characterIndex].RuntimeData.IsDrawnOnShip();
            }
            else
            {
                _gamepadButton.Selectable.interactable = false;
            }
        }

        /// <summary>
        /// A forced character is returned even when it is not in the list, whereas
        /// SetupCharacterBody spawns it only if present. Index lookups are bounds-checked and give
        /// null when out of range.
        /// </summary>
        public Character GetCharacter()
        {
            if (_useForcedCharacter)
            {
                return _forcedCharacter;
            }
            if (_characterList != null && _characterIndex >= 0 && _characterList.GetCharacterCount() > _characterIndex)
            {
                return _characterList.CharactersInGame[_characterIndex];
            }
            return null;
        }
    }

    /// <summary>
    /// Inspector pair giving the local offset that a given character's body takes in a slot.
    /// </summary>
    [System.Serializable]
    public class CharacterPosition
    {
        [SerializeField]
        private Character _character;
        [SerializeField]
        private Vector3 _position;

        public Vector3 Position { get { return _position; } }
        public Character Character { get { return _character; } }
    }
}
