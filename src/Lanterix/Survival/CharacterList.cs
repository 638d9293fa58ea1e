/*
 * An asset that holds the characters currently in play and tells registered listeners whenever the
 * list changes. It saves and loads through a SaveEvent as JSON: the character IDs plus the
 * starting crew count, with IDs resolved back through the full CharacterSet. At each end of day,
 * it refreshes every character's decks. It also supplies I2 Localization parameters for the
 * captain's name and sex, for whether the captain is alone, and for crew counts; these parameters
 * pick one option from a slash-separated list written after a "|".
 */
using System.Collections.Generic;
using System.Linq;
using RG.Core.Base;
using RG.Core.SaveSystem;
using UnityEngine;
using I2.Loc;

namespace RG.Lanterix.Survival {
    [CreateAssetMenu(fileName = "New Character List", menuName = "60 Lanterix!/Characters/New Character List")]
    [System.Serializable]
    public class CharacterList : RGScriptableObject, ISaveable, ILocalizationParamsManager {
        public const int MAX_CHARACTER_COUNT = 4;
        private const string SAVE_ID = "character_CharacterList";

        [Tooltip("Event to which data will be save and from which be loaded")] [SerializeField]
        private SaveEvent _saveEvent;

        [SerializeField]
        [Header("Assets")]
        [Space]
        [Tooltip("Set containing all characters playable in Survival mode.")]
        private CharacterSet _allCharacters;

        [SerializeField]
        private EndOfDayListenerList _endOfDayListenerList;

        /// <summary>
        /// Set by SetStartingData and restored by Deserialize; used by the CREW_COUNT_STARTING
        /// parameter.
        /// </summary>
        private int _startingCrew;

        private const string CREW_PREFIX = "CREW";
        private const string CREW_COUNT_STARTING = "CREW_COUNT_STARTING";
        private const string CREW_COUNT_LIVE_ABOARD = "CREW_COUNT_LIVE_ABOARD";
        private const string CREW_COUNT_LIVE_ALL = "CREW_COUNT_LIVE_ALL";

        private const string CAPTAIN_PREFIX = "CAPTAIN";
        private const string CAPTAIN_NAME = "CAPTAIN_NAME";
        private const string CAPTAIN_SURNAME = "CAPTAIN_SURNAME";
        private const string CAPTAIN_FULL_NAME = "CAPTAIN_FULL_NAME";
        private const string CAPTAIN_SEX = "CAPTAIN_SEX";
        private const string CAPTAIN_IS_ALONE = "CAPTAIN_IS_ALONE";

        /// <summary>
        /// Priority passed to the end-of-day list for RefreshCharacterDecks under the
        /// "SystemEvents" group.
        /// </summary>
        private const int REFRESH_CHARACTER_DECKS_LISTENER_LIST_PRIORITY = 15;

        #region Listener List
        public delegate void OnCharacterListChanged();
        private List<OnCharacterListChanged> _onCharacterListChanged = new List<OnCharacterListChanged>();
        #endregion

        #region PropertyReaders
        public CharacterSet GetCharacterSet => _allCharacters;

        public System.Collections.Generic.List<Character> CharactersInGame => _characters;

        /// <summary>
        /// A new list is built from the set on each read.
        /// </summary>
        public List<Character> AllCharacters => _allCharacters.AllCharacters.ToList();
        #endregion

        [Header("Gameplay")] 
        [Space]
        [SerializeField]
        private List<Character> _characters = new List<Character>();

        /// <summary>
        /// A listener already in the list is not added a second time.
        /// </summary>
        public void RegisterCharacterListChangedListener(OnCharacterListChanged listener) {
            if (!_onCharacterListChanged.Contains(listener)) {
                _onCharacterListChanged.Add(listener);
            }
        }

        public void UnregisterCharacterListChangedListener(OnCharacterListChanged listener) {
            if (_onCharacterListChanged.Contains(listener)) {
                _onCharacterListChanged.Remove(listener);
            }
        }

        public void NotifyListenersCharacterListChanged() {
            for (int i = 0; i < _onCharacterListChanged.Count; ++i) {
                _onCharacterListChanged[i]();
            }
        }

        /// <summary>
        /// Notifies at once, then yields for one frame.
        /// </summary>
        public System.Collections.IEnumerator NotifyListenersCharacterListChangedCoroutine() {
            NotifyListenersCharacterListChanged();
            yield return null;
        }

        /// <summary>
        /// Clears the in-game list and the listener list on each enable, so loaded data and
        /// listeners have to be added again afterwards. It also hooks the save event and the
        /// end-of-day deck refresh.
        /// </summary>
        private void OnEnable() {
            _characters.Clear();
            Register();
            _onCharacterListChanged = new List<OnCharacterListChanged>();
            _endOfDayListenerList.RegisterOnEndOfDay(RefreshCharacterDecks,
                "SystemEvents",
                REFRESH_CHARACTER_DECKS_LISTENER_LIST_PRIORITY, this, false);
        }

        private void OnDestroy() {
            _endOfDayListenerList.UnregisterOnEndOfDay(RefreshCharacterDecks, "SystemEvents");
            Unregister();
        }

        /// <summary>
        /// Undoes RegisterInI2Loc; the save and end-of-day hooks are only removed in OnDestroy.
        /// </summary>
        private void OnDisable() {
            LocalizationManager.ParamManagers.Remove(this);
        }

        private void RefreshCharacterDecks() {
            for (int i = 0; i < _characters.Count; ++i) {
                _characters[i].UpdateCharacterDecks();
            }
        }

        /// <summary>
        /// Returns the first character flagged as captain, or null after a warning when none is
        /// flagged.
        /// </summary>
        public Character GetCaptain() {
            foreach (var character in _characters) {
                if (character.RuntimeData.IsCaptain) {
                    return character;
                }
            }

            Debug.LogWarning("Character list is empty!");
            return null;
        }

        public int GetCharacterCount() {
            return _characters.Count;
        }

        public void AddCharToList(Character character) {
            _characters.Add(character);
            NotifyListenersCharacterListChanged();
        }

        public void RemoveCharFromList(Character character) {
            _characters.Remove(character);
            NotifyListenersCharacterListChanged();
        }

        public void ResetCharFromList() {
            _characters.Clear();
            NotifyListenersCharacterListChanged();
        }

        /// <summary>
        /// Builds a new list on each call, keeping list order; it is empty when no character
        /// matches.
        /// </summary>
        public List<Character> GetCharactersWithStatus(string statusId) {
            List<Character> charactersToReturn = new List<Character>();
            for (int i = 0; i < _characters.Count; ++i) {
                if (_characters[i].RuntimeData.HasStatus(statusId)) {
                    charactersToReturn.Add(_characters[i]);
                }
            }

            return charactersToReturn;
        }

        public List<Character> GetCharactersWithStatus(CharacterStatus status) {
            return GetCharactersWithStatus(status.Id);
        }

        public List<Character> GetCharactersWithoutStatus(CharacterStatus status) {
            return GetCharactersWithoutStatus(status.Id);
        }

        public List<Character> GetCharactersWithoutStatus(string statusId) {
            var charactersToReturn = new List<Character>();
            for (var index = 0; index < _characters.Count; index++) {
                if (!_characters[index].RuntimeData.HasStatus(statusId)) {
                    charactersToReturn.Add(_characters[index]);
                }
            }

            return charactersToReturn;
        }

        public Character GetAvailableCharacterOfId(string id) {
            for (int i = 0; i < _characters.Count; ++i) {
                if (_characters[i].Equals(id)) {
                    return _characters[i];
                }
            }

            return null;
        }

        /// <summary>
        /// The count below builds this list, so each call walks every character.
        /// </summary>
        public List<Character> GetLiveCharacters() {
            List<Character> liveCharacters = new List<Character>();
            for (int i = 0; i < _characters.Count; ++i) {
                if (_characters[i].RuntimeData.IsAlive()) {
                    liveCharacters.Add(_characters[i]);
                }
            }

            return liveCharacters;
        }

        public int GetLiveCharactersCount() {
            return GetLiveCharacters().Count;
        }

        public Character GetCharacter(string id) {
            for (int i = 0; i < _characters.Count; ++i) {
                if (_characters[i].Equals(id)) {
                    return _characters[i];
                }
            }

            Debug.LogError("No character found for id " + id);
            return null;
        }

        /// <summary>
        /// Writes only the IDs and the starting crew count; other runtime state of each character
        /// is not part of this JSON.
        /// </summary>
        public string Serialize() {
            CharacterListWrapper wrapper = new CharacterListWrapper() {
                StartCrewMember = _startingCrew,
                CharactersList = new List<string>()
            };
            for (int i = 0; i < _characters.Count; ++i) {
                wrapper.CharactersList.Add(_characters[i].ID);
            }

            return JsonUtility.ToJson(wrapper);
        }

        /// <summary>
        /// Appends the resolved characters to whatever the list already holds, then notifies
        /// listeners once.
        /// </summary>
        public void Deserialize(string jsonData) {
            var wrapper = JsonUtility.FromJson<CharacterListWrapper>(jsonData);
            _startingCrew = wrapper.StartCrewMember;
            for (int i = 0; i < wrapper.CharactersList.Count; ++i) {
                _characters.Add(_allCharacters.GetCharacter(wrapper.CharactersList[i]));
            }

            NotifyListenersCharacterListChanged();
        }

        public void Register() {
            _saveEvent.RegisterListener(this);
        }

        public void Unregister() {
            _saveEvent.UnregisterListener(this);
        }

        /// <summary>
        /// The save system keys this object's data by the asset's Guid.
        /// </summary>
        public string ID => Guid;

        public int StartingCrew => _startingCrew;

        public void ResetData() {
            _characters.Clear();
        }

        /// <summary>
        /// Localizes everything again only when the manager is newly added, so that texts pick up
        /// these parameters.
        /// </summary>
        public void RegisterInI2Loc() {
            if (!LocalizationManager.ParamManagers.Contains(this)) {
                LocalizationManager.ParamManagers.Add(this);
                LocalizationManager.LocalizeAll(true);
            }
        }

        /// <summary>
        /// Returns null for any parameter that does not start with CREW or CAPTAIN, which leaves it
        /// to the other parameter managers. The name parameters need an exact match, while the sex,
        /// alone and count parameters only match by prefix, since they carry options after the "|".
        /// </summary>
        public string GetParameterValue(string param) {
            if (!param.StartsWith(CREW_PREFIX) && !param.StartsWith(CAPTAIN_PREFIX)) {
                return null;
            }

            if (param.StartsWith(CAPTAIN_PREFIX)) {
                if (param == CAPTAIN_NAME) {
                    return GetCaptain().StaticData.Name;
                }

                if (param == CAPTAIN_SURNAME) {
                    return GetCaptain().StaticData.Surname;
                }

                if (param == CAPTAIN_FULL_NAME) {
                    return GetCaptain().StaticData.Name + " " + GetCaptain().StaticData.Surname;
                }

                if (param.StartsWith(CAPTAIN_SEX)) {
                    return GetOptionBySex(param);
                }

                if (param.StartsWith(CAPTAIN_IS_ALONE)) {
                    return GetOptionByCaptainAlone(param);
                }
            } else if (param.StartsWith(CREW_PREFIX)) {
                // -1 marks that no count prefix matched, and leads to null below; a later matching
                // check overrides an earlier one.
                int crewCount = -1;

                if (param.StartsWith(CREW_COUNT_STARTING)) {
                    crewCount = _startingCrew;
                }

                if (param.StartsWith(CREW_COUNT_LIVE_ALL)) {
                    crewCount = GetLiveCharactersCount();
                }

                if (param.StartsWith(CREW_COUNT_LIVE_ABOARD)) {
                    // Counts characters that are alive and not on an expedition.
                    int statusCheckedLiveCrew = 0;
                    for (int i = 0; i < _characters.Count; ++i) {
                        if (_characters[i].RuntimeData.IsAlive() &&
                            !_characters[i].RuntimeData.IsOnExpedition()) {
                            statusCheckedLiveCrew++;
                        }
                    }

                    crewCount = statusCheckedLiveCrew;
                }

                if (crewCount == -1) {
                    return null;
                }

                // Example: "CREW_COUNT_STARTING|one/two/three" with a starting crew of 2 returns
                // "two". A count of 0 uses the first option.
                string optionsString = param.Substring(param.IndexOf("|", System.StringComparison.Ordinal) + 1);
                string[] options = optionsString.Split('/');

                return options[Mathf.Max(crewCount - 1, 0)];
            }

            return null;
        }

        /// <summary>
        /// With no "|", IndexOf gives -1 and the whole text is split. Example:
        /// "CAPTAIN_IS_ALONE|alone/together" returns "alone" when exactly one live character
        /// remains, and "together" otherwise.
        /// </summary>
        private string GetOptionByCaptainAlone(string text) {
            string optionsString = text.Substring(text.IndexOf("|", System.StringComparison.Ordinal) + 1);
            string[] options = optionsString.Split('/');

            if (GetLiveCharactersCount() == 1) {
                return options[0];
            }
            return options[1];
        }

        /// <summary>
        /// Option 0 is used for a female captain and option 1 otherwise; for example
        /// "CAPTAIN_SEX|she/he" gives "she" for a female captain.
        /// </summary>
        private string GetOptionBySex(string text) {
            string optionsString = text.Substring(text.IndexOf("|", System.StringComparison.Ordinal) + 1);
            string[] options = optionsString.Split('/');

            if (GetCaptain().StaticData.Female) {
                return options[0];
            }
            return options[1];
        }

        public void ResetInGameCharacters() {
            for (int i = 0; i < _characters.Count; ++i) {
                _characters[i].Reset();
            }
        }

        /// <summary>
        /// Records the current list size as the starting crew; CharacterManager calls this after
        /// choosing the captain.
        /// </summary>
        public void SetStartingData() {
            _startingCrew = GetCharacterCount();
        }

        /// <summary>
        /// Only runs when IsCharacterListValid passes. It then replaces the first character's needs
        /// with a new list that keeps only the needs whose CanBeHadByCaptain is set.
        /// </summary>
        public void RemoveForbiddenNeedsFromCaptain() {
            if (IsCharacterListValid()) {
                List<CharacterNeedParameters> captainNeeds = new List<CharacterNeedParameters>();
                for (int i = 0; i < _characters[0].RuntimeData.CurrentNeeds.Count; ++i) {
                    if (_characters[0].RuntimeData.CurrentNeeds[i].Need.CanBeHadByCaptain) {
                        captainNeeds.Add(_characters[0].RuntimeData.CurrentNeeds[i]);
                    }
                }

                _characters[0].RuntimeData.CurrentNeeds = captainNeeds;
            }
        }

        /// <summary>
        /// Valid means the list is non-empty, its first character is the captain, and no other
        /// character is flagged as captain.
        /// </summary>
        private bool IsCharacterListValid() {
            if (_characters == null || _characters.Count < 1) {
                Debug.LogWarning("Character list is null or empty!");
                return false;
            }

            if (!_characters[0].RuntimeData.IsCaptain) {
                Debug.LogWarning("First character on list is not marked as captain!");
                return false;
            }

            for (int i = 1; i < _characters.Count; ++i) {
                if (_characters[i].RuntimeData.IsCaptain) {
                    Debug.Log(
                        "Character not first on the list marked as captain!");
                    return false;
                }
            }

            return true;
        }
    }
}
