/*
 * Holds one serializable piece of event content: text lines with variable substitutions, plain
 * text, a sprite, choice sprites, a signed amount, and character, item and resource references.
 * Each constructor fills one content shape, and Save and the loading constructor convert it to and
 * from a wrapper that stores references as names and IDs. GetTranslatedText registers the
 * referenced character, the item and this object as I2 Localization parameter sources for the
 * length of one call. While registered, GetParameterValue answers numeric and expedition
 * parameters from the local variables and the expedition character.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using RG.Core.SaveSystem;
using RG.Lanterix.Common;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    [Serializable]
    public class EventContentData : ILocalizationParamsManager
    {
        [SerializeField] private EEventContentType _contentType;
        /// <summary>
        /// Slots may be null; Save writes a null slot as the marker "null" so the slot positions
        /// survive a reload.
        /// </summary>
        [SerializeField] private Sprite[] _choiceSprites;

        [SerializeField] private Sprite _sprite;

        [SerializeField] private string _pureText;

        [SerializeField] private ETextIconContentType _textIconType;
        [SerializeField] private float _amount;
        [SerializeField] private Character _character;
        [SerializeField] private Character _expeditionCharacter;
        [SerializeField] private IItem _item;
        /// <summary>
        /// Read by numeric parameters in GetParameterValue, which index into this list.
        /// </summary>
        [SerializeField] private List<int> _localVariables;
        [SerializeField] private Resource _resource;
        [SerializeField] private ESpriteAlign _spriteAlign;
        [SerializeField] private bool _damaged;

        /// <summary>
        /// Lines are joined in order by GetTranslatedText; the first entry is what the private
        /// _text property reads and writes.
        /// </summary>
        [SerializeField] private List<LocalizedString> _texts = new List<LocalizedString>();

        /// <summary>
        /// Parallel to _variableValues: the name at index i is replaced by the value at index i
        /// once line i has been appended.
        /// </summary>
        [SerializeField] private List<string> _variableNames = new List<string>();
        [SerializeField] private List<LocalizedString> _variableValues = new List<LocalizedString>();

        /// <summary>
        /// Parameters that start with this prefix are matched against the expedition character
        /// constants below.
        /// </summary>
        private const string EXPEDITION_PREFIX = "EXPEDITION";
        private const string EXPEDITION_CHARACTER_NAME_I2LOC_PARAM = "EXPEDITION_CHARACTER_NAME";
        private const string EXPEDITION_CHARACTER_SURNAME_I2LOC_PARAM = "EXPEDITION_CHARACTER_SURNAME";
        private const string EXPEDITION_CHARACTER_FULL_NAME_I2LOC_PARAM = "EXPEDITION_CHARACTER_FULL_NAME";
        private const string EXPEDITION_CHARACTER_SEX = "EXPEDITION_CHARACTER_SEX";

        public EventContentData(EEventContentType contentType, Sprite sprite, ESpriteAlign spriteAlign)
        {
            _contentType = contentType;
            _sprite = sprite;

            _spriteAlign = spriteAlign;
        }

        /// <summary>
        /// Goes through the _text setter, so the text becomes the first entry of _texts.
        /// </summary>
        public EventContentData(EEventContentType contentType, LocalizedString text)
        {
            _contentType = contentType;
            _text = text;
        }

        /// <summary>
        /// Name and value are added at the same index, which is how GetTranslatedText pairs them.
        /// </summary>
        public EventContentData(EEventContentType contentType, LocalizedString text, string variable,
            LocalizedString variableValue)
        {
            _contentType = contentType;
            _text = text;

            if (_variableNames == null)
            {
                _variableNames = new List<string>();
            }

            _variableNames.Add(variable);

            if (_variableValues == null)
            {
                _variableValues = new List<LocalizedString>();
            }

            _variableValues.Add(variableValue);
        }

        public EventContentData(EEventContentType contentType, string text)
        {
            _contentType = contentType;
            _pureText = text;
        }
        
        public EventContentData(EEventContentType contentType, Sprite sprite)
        {
            _contentType = contentType;
            _sprite = sprite;
        }

        public EventContentData(EEventContentType contentType, LocalizedString text, Sprite sprite)
        {
            _contentType = contentType;
            _text = text;
            _sprite = sprite;
        }

        public EventContentData(EEventContentType contentType, ETextIconContentType type, float amount, IItem item)
        {
            _contentType = contentType;

            _textIconType = type;
            _amount = amount;
            _item = item;
        }

        public EventContentData(EEventContentType contentType, ETextIconContentType type, bool damaged, IItem item)
        {
            _contentType = contentType;

            _textIconType = type;
            _damaged = damaged;
            _item = item;
        }

        public EventContentData(EEventContentType contentType, ETextIconContentType type, float amount,
            Resource resource)
        {
            _contentType = contentType;

            _textIconType = type;
            _amount = amount;
            _resource = resource;
        }

        /// <summary>
        /// Walks backward and packs the non-null sprites toward the end of an array of the full
        /// length, leaving the skipped slots null at the front. Example: [A, null, B] gives B at
        /// index 2, skips the null, puts A at index 1, giving [null, A, B].
        /// </summary>
        public EventContentData(EEventContentType contentType, List<Sprite> choiceSprites)
        {
            _contentType = contentType;
            _choiceSprites = new Sprite[choiceSprites.Count];

            for (int i = choiceSprites.Count - 1, j = choiceSprites.Count - 1; i >= 0; i--)
            {
                if (choiceSprites[i] == null)
                {
                    continue;
                }

                _choiceSprites[j] = choiceSprites[i];
                j--;
            }
        }

        public EventContentData(EventContentDataWrapper wrapper, SaveEvent saveEvent)
        {
            _contentType = wrapper.ContentType;
            if (wrapper.ChoiceSprites.Count > 0)
            {
                // The loaded array has one slot per saved choice sprite, so the saved layout is
                // kept.
                _choiceSprites = new Sprite[wrapper.ChoiceSprites.Count];
                // A slot whose sprite cannot be found is logged and stays null instead of stopping
                // the load.
                for (int i = 0; i < wrapper.ChoiceSprites.Count; i++)
                {
                    if (wrapper.ChoiceSprites[i] == "null")
                    {
                        _choiceSprites[i] = null;
                    }
                    else
                    {
                        Sprite sprite = ContentManager.GetSprite(
                            wrapper.ChoiceSprites[i]);
                        if (sprite == null)
                        {
                            Debug.LogError(string.Format("Cannot find sprite {0} in asset bundle", wrapper.ChoiceSprites[i]));
                        }
                        else
                        {
                            _choiceSprites[i] = sprite;
                        }
                    }
                }
            }

            // An empty saved name means no sprite was saved; it is not looked up.
            if (!string.IsNullOrEmpty(wrapper.Sprite))
            {
                Sprite sprite2 = ContentManager.GetSprite(wrapper.Sprite);
                if (sprite2 == null)
                {
                    Debug.LogError(string.Format("Cannot find sprite {0} in asset bundle", wrapper.Sprite));
                }
                else
                {
                    _sprite = string.IsNullOrEmpty(wrapper.Sprite) ? null : sprite2;
                }
            }

            _pureText = wrapper.PureText;
            _textIconType = wrapper.IconType;
            _amount = wrapper.Amount;
            // Fresh lists replace the serialized defaults, so only the saved lines and variables
            // are present after loading.
            _texts = new List<LocalizedString>();
            _variableNames = new List<string>();
            _variableValues = new List<LocalizedString>();

            // Saves below version 3 hold one Text field; later saves hold the Texts, VariableNames
            // and VariableValues lists.
            if (saveEvent.SaveVersion < 3)
            {
                if (!string.IsNullOrEmpty(wrapper.Text))
                {
                    _text = wrapper.Text;
                }
            }
            else
            {
                for (int j = 0; j < wrapper.Texts.Count; j++)
                {
                    _texts.Add(wrapper.Texts[j]);
                }

                for (int k = 0; k < wrapper.VariableNames.Count; k++)
                {
                    _variableNames.Add(wrapper.VariableNames[k]);
                }

                for (int l = 0; l < wrapper.VariableValues.Count; l++)
                {
                    _variableValues.Add(wrapper.VariableValues[l]);
                }
            }

            // References are resolved by ID through the save event. A direct cast throws
            // InvalidCastException if the object has another type, while a null result is stored
            // as is.
            if (!string.IsNullOrEmpty(wrapper.CharacterID))
            {
                _character = (Character) saveEvent.GetReferenceObjectByID(wrapper.CharacterID);
            }

            if (!string.IsNullOrEmpty(wrapper.ExpeditionCharacterID))
            {
                _expeditionCharacter = (Character) saveEvent.GetReferenceObjectByID(wrapper.ExpeditionCharacterID);
            }

            if (!string.IsNullOrEmpty(wrapper.ItemID))
            {
                _item = (IItem) saveEvent.GetReferenceObjectByID(wrapper.ItemID);
            }

            // The list is assigned, not copied, so this object and the wrapper share one list.
            _localVariables = wrapper.Variables;
            if (!string.IsNullOrEmpty(wrapper.ResourceID))
            {
                _resource = (Resource) saveEvent.GetReferenceObjectByID(wrapper.ResourceID);
            }

            _spriteAlign = wrapper.SpriteAlign;
            _damaged = wrapper.Damaged;
        }

        /// <summary>
        /// Getter returns the first line, or null when there are none. Setter creates the list if
        /// needed, then adds the value as the first line or replaces the current first line.
        /// </summary>
        private LocalizedString _text
        {
            get
            {
                if (_texts != null && _texts.Count > 0)
                {
                    return _texts[0];
                }

                return null;
            }

            set
            {
                if (_texts == null)
                {
                    _texts = new List<LocalizedString>();
                }

                if (_texts.Count == 0)
                {
                    _texts.Add(value);
                }
                else
                {
                    _texts[0] = value;
                }
            }
        }

        public List<int> LocalVariablesInts
        {
            get => _localVariables;
            set => _localVariables = value;
        }

        public Character Character { get => _character; set => _character = value; }

        public Character ExpeditionCharacter { get => _expeditionCharacter; set => _expeditionCharacter = value; }

        public IItem Item { get => _item; set => _item = value; }

        public EEventContentType ContentType => _contentType;

        public LocalizedString Text => _text;

        /// <summary>
        /// The object registers itself as a parameter source only when it holds local variables or
        /// an expedition character, the only data GetParameterValue reads.
        /// </summary>
        private void RegisterManagers()
        {
            if (_character)
            {
                _character.RegisterInI2Loc();
            }

            if (_item)
            {
                _item.RegisterToI2Loc();
            }

            if (_localVariables != null || _expeditionCharacter != null)
            {
                RegisterToI2Loc();
            }
        }

        /// <summary>
        /// Releases what RegisterManagers registered, under the same conditions.
        /// </summary>
        private void UnregisterManagers()
        {
            if (_item)
            {
                _item.UnregisterFromI2Loc();
            }

            if (_character)
            {
                _character.UnregisterFromI2Loc();
            }

            if (_localVariables != null || _expeditionCharacter != null)
            {
                UnregisterFromI2Loc();
            }
        }

        /// <summary>
        /// Appends the string form of each line in turn, then replaces the matching variable name
        /// in all text gathered so far, earlier lines included. Lines past the end of
        /// _variableNames get no replacement. Example: lines "Found NAME" and " today", name
        /// "NAME", value "water" give "Found water today". _variableValues needs an entry for every
        /// index that _variableNames has.
        /// </summary>
        public string GetTranslatedText()
        {
            RegisterManagers();

            string text = string.Empty;
            for (int i = 0; i < _texts.Count; i++)
            {
                text += _texts[i];
                if (i < _variableNames.Count)
                {
                    text = text.Replace(_variableNames[i], _variableValues[i].ToString());
                }
            }

            UnregisterManagers();

            return text;
        }

        public Sprite Sprite => _sprite;

        public Sprite[] ChoiceSprites => _choiceSprites;

        public string PureText => _pureText;

        public ETextIconContentType TextIconType => _textIconType;

        public float Amount => _amount;

        public Resource Resource => _resource;

        public ESpriteAlign SpriteAlign { get => _spriteAlign; set => _spriteAlign = value; }

        public bool Damaged => _damaged;

        /// <summary>
        /// Adds one line, name and value together so the three lists stay aligned by index.
        /// </summary>
        public void AddTextLine(LocalizedString text, string variable, LocalizedString variableValue)
        {
            _texts.Add(text);
            _variableNames.Add(variable);
            _variableValues.Add(variableValue);
        }

        /// <summary>
        /// The Contains check keeps this object from being added twice. LocalizeAll is then called
        /// with its force flag so displayed texts pick up the new parameters.
        /// </summary>
        private void RegisterToI2Loc()
        {
            if (!LocalizationManager.ParamManagers.Contains(this))
            {
                LocalizationManager.ParamManagers.Add(this);
                LocalizationManager.LocalizeAll(true);
            }
        }

        private void UnregisterFromI2Loc()
        {
            LocalizationManager.ParamManagers.Remove(this);
        }

        /// <summary>
        /// Supports three forms. "N|a/b/c" picks the option at the position held by
        /// _localVariables[N]; for example "0|day/days" with _localVariables[0] = 1 gives "days". A
        /// bare "N" returns _localVariables[N] as text, so "2" with 15 stored gives "15".
        /// EXPEDITION_ names return names from the expedition character. param must be non-empty
        /// because its first character is read, and Convert.ToInt32 throws FormatException when the
        /// part before "|" is not an integer.
        /// </summary>
        public string GetParameterValue(string param)
        {
            if (char.IsNumber(param[0]) && param.Contains("|"))
            {
                int num = Convert.ToInt32(param.Substring(0, param.IndexOf("|", StringComparison.Ordinal)));
                string text =
                    param.Substring(param.IndexOf("|", StringComparison.Ordinal) + 1);
                string[] array = text.Split(new char[]
                {
                    '/'
                });
                return array[_localVariables[num]];
            }

            if (char.IsNumber(param[0]) && !param.Contains("|"))
            {
                int num2 = Convert.ToInt32(param);
                return _localVariables[num2].ToString();
            }

            if (param.StartsWith(EXPEDITION_PREFIX))
            {
                if (param == EXPEDITION_CHARACTER_NAME_I2LOC_PARAM)
                {
                    return _expeditionCharacter.StaticData.Name;
                }

                if (param == EXPEDITION_CHARACTER_SURNAME_I2LOC_PARAM)
                {
                    return _expeditionCharacter.StaticData.Surname;
                }

                if (param == EXPEDITION_CHARACTER_FULL_NAME_I2LOC_PARAM)
                {
                    return _expeditionCharacter.StaticData.Name + " " +
                           _expeditionCharacter.StaticData.Surname;
                }

                if (param.StartsWith(EXPEDITION_CHARACTER_SEX))
                {
                    return GetOptionBySex(param);
                }
            }

            // null when no form matches.
            return null;
        }

        /// <summary>
        /// Splits the part after the first "|" on "/"; a female expedition character gets the first
        /// option, any other the second. Example: "EXPEDITION_CHARACTER_SEX|she/he" gives "she" or
        /// "he".
        /// </summary>
        private string GetOptionBySex(string text)
        {
            string text2 = text.Substring(text.IndexOf("|", StringComparison.Ordinal) + 1);
            string[] array = text2.Split(new char[]
            {
                '/'
            });
            if (_expeditionCharacter.StaticData.Female)
            {
                return array[0];
            }

            return array[1];
        }

        /// <summary>
        /// Flattens references to IDs and sprites to names, with an empty string standing for null.
        /// The single Text field is not written, so the result loads through the list branch of the
        /// version check.
        /// </summary>
        public EventContentDataWrapper Save()
        {
            EventContentDataWrapper eventContentDataWrapper = new EventContentDataWrapper
            {
                ContentType = _contentType,
                ChoiceSprites = new List<string>(),
                Sprite = _sprite != null ? _sprite.name : string.Empty,
                PureText =_pureText,
                IconType = _textIconType,
                Amount = _amount,
                Texts = new List<LocalizedString>(),
                VariableNames = new List<string>(),
                VariableValues = new List<LocalizedString>(),
                CharacterID = _character != null ? _character.ID : string.Empty,
                ExpeditionCharacterID = _expeditionCharacter != null ? _expeditionCharacter.ID : string.Empty,
                ItemID = _item != null ? _item.BaseStaticData.ItemId : string.Empty,
                Variables = _localVariables,
                ResourceID = _resource != null ? _resource.ID : string.Empty,
                SpriteAlign = _spriteAlign,
                Damaged = _damaged
            };
            if (_choiceSprites != null)
            {
                for (int i = 0; i < _choiceSprites.Length; i++)
                {
                    // "(Clone)" is removed from instance names so the name can be looked up in
                    // ContentManager on load; a null slot is written as the "null" marker.
                    string item = _choiceSprites[i] == null
                        ? "null"
                        : _choiceSprites[i].name.Replace("(Clone)", string.Empty);
                    eventContentDataWrapper.ChoiceSprites.Add(item);
                }
            }

            if (_texts != null)
            {
                for (int j = 0; j < _texts.Count; j++)
                {
                    eventContentDataWrapper.Texts.Add(_texts[j]);
                }
            }

            if (_variableNames != null)
            {
                for (int k = 0; k < _variableNames.Count; k++)
                {
                    eventContentDataWrapper.VariableNames.Add(_variableNames[k]);
                }
            }

            if (_variableValues != null)
            {
                for (int l = 0; l < _variableValues.Count; l++)
                {
                    eventContentDataWrapper.VariableValues.Add(_variableValues[l]);
                }
            }

            return eventContentDataWrapper;
        }

        public enum EEventContentType
        {
            TEXT,
            TEXT_ICON,
            SPRITE,
            CHOICE,
            TOP_TEXT
        }

        public enum ESpriteAlign
        {
            LEFT,
            CENTER,
            RIGHT
        }

        public enum ETextIconContentType
        {
            NONE,
            ADDITION,
            SUBTRACTION
        }

        /// <summary>
        /// Text is read only for saves below version 3; newer saves use Texts.
        /// </summary>
        [Serializable]
        public struct EventContentDataWrapper
        {
            public EEventContentType ContentType;

            public List<string> ChoiceSprites;

            public string Sprite;

            public string PureText;
            
            public ETextIconContentType IconType;
            public float Amount;

            public string CharacterID;
            public string ExpeditionCharacterID;
            public string ItemID;

            public LocalizedString Text;
            public List<LocalizedString> Texts;

            public List<string> VariableNames;

            public List<LocalizedString> VariableValues;

            public List<int> Variables;

            public string ResourceID;

            public ESpriteAlign SpriteAlign;

            public bool Damaged;
        }
    }
}
