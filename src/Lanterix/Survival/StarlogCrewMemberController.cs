using System;
using RG.Lanterix.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

namespace RG.Lanterix.Survival
{
    /// <summary>
    /// This class is responsible for displaying crew list data.
    /// </summary>
    public class StarlogCrewMemberController : MonoBehaviour
    {
        [Header("Data")]
        [SerializeField] CharacterList _characterList = default; //Reference to CharacterList scriptable object.
        [SerializeField] int _characterIndex = default; //Index of character that will be shown.
        /// <summary>
        /// Maximum characters per line, counting one separator per word, used by
        /// DivideTextToTwoStrings.
        /// </summary>
        [SerializeField] int _topFieldLineSignsAmount = default;
        /// <summary>
        /// Number of lines the top field holds before the rest of the text spills into the second
        /// string.
        /// </summary>
        [SerializeField] int _topFieldLinesAmount = default;
        [SerializeField] private LocalizedString _personalGoalTerm;
        [SerializeField] private LocalizedString _updateTerm;

        [Header("References")]

        [SerializeField] UnityEngine.UI.Image _portraitImage = default; //Reference to UI element where character portrait icon will be displayed.
        [SerializeField] TextMeshProUGUI _nameField = default; //Reference to UI element where character name will be displayed.
        [SerializeField] TextMeshProUGUI[] _attributesField = default; //Reference to UI element where character will be displayed.
        [SerializeField] TextMeshProUGUI _topDescriptionField = default; //Reference to UI element where character will be displayed.
        [SerializeField] TextMeshProUGUI _bottomDescriptionField = default; //Reference to UI element where character will be displayed.
        [SerializeField] TextMeshProUGUI _personalGoalField = default; //Reference to UI element where character will be displayed.
        [SerializeField] TextMeshProUGUI _updateField = default; //Reference to UI element where character will be displayed.
        [SerializeField] GameObject _deceasedObject = default; //Reference used to set the deceased object active/inactive when a NPC is dead

        Character _character = default;

        /// <summary>
        /// Resolved lazily and cached on first access. Later changes to CharactersInGame at this
        /// index are not picked up.
        /// </summary>
        private Character Character
        {
            get
            {
                if (_character == null)
                {
                    _character = _characterList.CharactersInGame[_characterIndex];
                }

                return _character;
            }
        }

        /// <summary>
        /// Serializable index property
        /// </summary>
        public int CharacterIndex
        {
            get
            {
                return _characterIndex;
            }
        }

        /// <summary>
        /// Use to roll out all neccessery data whenever this object is shown.
        /// </summary>
        public void OnShow()
        {
            // This is a silent no-op when the index is past the list, so a card for an absent crew
            // member keeps its old contents.
            if (_characterList.CharactersInGame.Count <= _characterIndex)
            {
                return;
            }

            Character character = _characterList.CharactersInGame[_characterIndex];

            _portraitImage.sprite = character.StaticData.Icons.PortraitIcon;
            _nameField.text = _characterList.CharactersInGame[_characterIndex].StaticData.FullName;

            for (int i = 0; i < _attributesField.Length; i++)
            {
                // Assumes CurrentAttributes has at least as many entries as there are attribute
                // fields.
                CharacterAttributeValue att = character.RuntimeData.CurrentAttributes[i];
                _attributesField[i].text = $"{att.Attribute.Name}: {att.Attribute.GetAttributeLevel(att.Value).Name}";
            }

            _topDescriptionField.text = character.StaticData.Description;

            //If crew member is captain then personal goal section is shown.
            if (character.RuntimeData.IsCaptain)
            {
                _personalGoalField.gameObject.SetActive(true);

                if (character.StaticData.PersonalGoal != null)
                {
                    // Casting the localized name and description to string checks for a missing
                    // translation, and a placeholder is shown instead.
                    _personalGoalField.text = $"{_personalGoalTerm} {((string)character.StaticData.PersonalGoal.Name != null ? character.StaticData.PersonalGoal.Name.ToString() : "NO GOAL NAME SET") } " +
                                              $"({((string)character.StaticData.PersonalGoal.Description != null ? character.StaticData.PersonalGoal.Description.ToString() : "NO GOAL DESCRIPTION SET")})";
                }
                else
                {
                    _personalGoalField.text = $"{_personalGoalTerm} {"NO PERSONAL GOAL SET!"}";
                }
            }
            else
            {
                _personalGoalField.gameObject.SetActive(false);
            }

            if (character.RuntimeData.CharacterHistory.Count == 0)
            {
                _updateField.text = string.Empty;
            }
            else
            {
                _updateField.text = string.Empty;

                // Character history has highest importance and should be listed at the end of update section.
                for (int i = 0; i < character.RuntimeData.CharacterHistory.Count; i++)
                {
                    // History entries are joined with no separator, so each entry needs its own
                    // line break or spacing.
                    _updateField.text += (string)character.RuntimeData.CharacterHistory[i];
                }
            }

            _deceasedObject.SetActive(!(character.RuntimeData.IsAlive()));
        }

        /// <summary>
        /// Divide string to fit assigned prefab. Use this method if you want to add break after the last string character in defined row of text.
        /// If stringToUpgrade contains string.empty then it returns both array on string.empty.
        /// </summary>
        /// <param name="stringToDivide">Text that don't meet row amount criteria. Its fullText.</param>
        /// <returns>Index 0 of array will contain first line of text. Index 1 of arrey will contain second line of text.</returns>
        private string[] DivideTextToTwoStrings(string stringToDivide)
        {
            // A null or empty input gives two empty strings.
            if (string.IsNullOrEmpty(stringToDivide))
            {
                return new string[2] { string.Empty, string.Empty };
            }

            string textField1 = string.Empty;
            int textFieldsCounter = 0;
            int letterCounter = 0;
            string tempWord = string.Empty;
            int doneWordCounter = 0;
            string[] words = stringToDivide.Split(' ');

            for (int i = 0; i < words.Length; i++)
            {
                string word = words[i];
                // The +1 counts the space after each word. With a limit of 10, "ab cde" counts 3
                // then 7, so both words fit on one line.
                letterCounter = letterCounter + word.Length + 1;

                if (letterCounter <= _topFieldLineSignsAmount)
                {
                    if (string.IsNullOrEmpty(tempWord) == false)
                    {
                        tempWord += " ";
                    }

                    tempWord += word;
                }
                else
                {
                    // On overflow the line is closed and the counter reset. i-- retries the same
                    // word on the next line.
                    letterCounter = 0;
                    textField1 += tempWord + '\n';
                    textFieldsCounter++;

                    // Once the line limit is reached, the remainder starts at the word that
                    // overflowed.
                    if (textFieldsCounter >= _topFieldLinesAmount)
                    {
                        doneWordCounter = i;
                        break;
                    }
                    else
                    {
                        i--;
                        tempWord = string.Empty;
                    }
                }
            }

            // Finds the first occurrence of that word, which may be earlier in the text than the
            // word actually reached.
            int doneStringIndex = stringToDivide.IndexOf(words[doneWordCounter], StringComparison.Ordinal);
            string textField2 = stringToDivide.Substring(doneStringIndex, stringToDivide.Length - doneStringIndex);
            return new string[2] { textField1, textField2 };
        }

        public bool IsCharacterAlive()
        {
            return Character.RuntimeData.IsAlive();
        }
    }
}
