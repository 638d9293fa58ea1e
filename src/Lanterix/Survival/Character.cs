/*
 * Holds one crew member as a ScriptableObject with two parts: designer-set static data, and
 * runtime data that Reset rebuilds from it. The save system writes the runtime data out as JSON
 * and reads it back. Serialize turns statuses and attributes into ids and turns needs into
 * value/status pairs. Deserialize resolves status ids back to objects through the save event and
 * writes needs back by list position, so the runtime needs must already exist in the same order.
 * The character also acts as an I2 Localization parameter source, answering CHARACTER-prefixed
 * parameters with its name, surname or a sex-dependent text option.
 */
using I2.Loc;
using RG.Core.Base;
using RG.Core.SaveSystem;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace RG.Lanterix.Survival
{
	[CreateAssetMenu(fileName = "New Character", menuName = "60 Lanterix!/Characters/New Character")]
	public class Character : RGScriptableObject, ILocalizationParamsManager, ISaveable
	{
		/// <summary>
		/// GetParameterValue returns null at once for any parameter that does not start with this
		/// prefix.
		/// </summary>
		private const string CHARACTER_PREFIX = "CHARACTER";
		private const string CHARACTER_NAME = "CHARACTER_NAME";
		private const string CHARACTER_SURNAME = "CHARACTER_SURNAME";
		private const string CHARACTER_FULL_NAME = "CHARACTER_FULL_NAME";
		/// <summary>
		/// Matched as a prefix rather than exactly, because the parameter text itself carries the
		/// female/male options after a '|'.
		/// </summary>
		private const string CHARACTER_SEX = "CHARACTER_SEX";
		[SerializeField, Tooltip("Event to which data will be save and from which be loaded")]
		private SaveEvent _saveEvent;
		[SerializeField, Tooltip("Contains the data defining the character.\nThis should be set up by the designers.")]
		private StaticCharacterData _staticData; //predefined values
		[SerializeField, Tooltip("Contains the runtime data of the character.\nThis should NOT be modified by the designers.\nIt can be used to view runtime values in the Editor.")]
		private RuntimeCharacterData _runtimeData; //changes only in runtime

		#region Properties
		public StaticCharacterData StaticData
		{
			get { return _staticData; }
		}
		public RuntimeCharacterData RuntimeData
		{
			get { return _runtimeData; }
		}
		#endregion Properties

		/// <summary>
		/// Returns false for null; otherwise two characters are equal when their non-empty IDs
		/// match.
		/// </summary>
		public bool Equals(Character c)
		{
			if (c == null)
			{
				return false;
			}
			
			return Equals(c.ID);
		}

		public bool Equals(string characterId)
		{
			// A null or empty id on either side is never equal, even to another empty id.
			return !string.IsNullOrEmpty(ID) && !string.IsNullOrEmpty(characterId) && ID == characterId;
		}

		/// <summary>
		/// The format for the gender dependent text is "female/male", optionally preceded by a prefix ending with '|'.
		/// </summary>
		private string GetOptionBySex(string text)
		{
			// IndexOf gives -1 when there is no '|', so Substring(0) keeps the whole text. For
			// example, "CHARACTER_SEX|she/he" becomes "she/he", which splits into "she" and "he".
			string str = text.Substring(text.IndexOf("|", StringComparison.Ordinal) + 1);
			string[] splitOptions = str.Split('/');
			
			if (_staticData.Female == true)
			{
				return splitOptions[0]; //female
			}
			
			// The text must contain a '/', because a one-element split has no index 1.
			return splitOptions[1]; //male
		}

		/// <summary>
		/// Asks each designer-assigned deck to refresh its state, and does nothing when no deck
		/// container is set.
		/// </summary>
		public void UpdateCharacterDecks()
		{
			//all necessary decks will be there set by designers via editor
			if (_staticData.CharacterDecks == null)
			{
				return;
			}
			
			//load statuses during init or during first time show deck holder...
			for (int i = 0; i < _staticData.CharacterDecks.Decks.Count; i++)
			{
				_staticData.CharacterDecks.Decks[i].RefreshDeckState();
			}
		}
		
		/// <summary>
		/// Rebuilds runtime state from static data: the id, needs, attributes and statuses are
		/// refilled, history is emptied, and the lock and captain flags are cleared. The save
		/// system reaches this through ResetData.
		/// </summary>
		public void Reset() //resets to it's initial state
		{
			ResetLock();
			// Serialize writes this runtime id as the saved character id.
			RuntimeData.CharacterId = this.ID;
			ResetNeeds();
			ResetAttributes();
			ResetStatuses();
			RuntimeData.CharacterHistory.Clear();
			_runtimeData.IsCaptain = false;
			_runtimeData.ShowsEndOfGameSlide = true;
		}
		
		public void ResetLock()
		{
			_runtimeData.Locked = false;
		}


		public void ResetAttributes()
		{
			_runtimeData.CurrentAttributes = _staticData.GetMutableAttributes();
		}

		public void ResetNeeds()
		{
			_runtimeData.CurrentNeeds = _staticData.GetMutableNeeds();
		}

		/// <summary>
		/// Creates the current and previous lists if they are null, then fills both with the static
		/// starting statuses, so the two lists are equal right after a reset.
		/// </summary>
		public void ResetStatuses()
		{
			if (_runtimeData.CurrentStatuses == null)
			{
				_runtimeData.CurrentStatuses = new List<CharacterStatus>();
			}
			else
			{
				_runtimeData.CurrentStatuses.Clear();
			}
			
			for (int i = 0; i < _staticData.StartingStatuses.Length; i++)
			{
				_runtimeData.CurrentStatuses.Add(_staticData.StartingStatuses[i]);
			}

			if (_runtimeData.PreviousStatuses == null)
			{
				_runtimeData.PreviousStatuses = new List<CharacterStatus>();
			}
			else
			{
				_runtimeData.PreviousStatuses.Clear();
			}

			for (int i = 0; i < _staticData.StartingStatuses.Length; i++)
			{
				_runtimeData.PreviousStatuses.Add(_staticData.StartingStatuses[i]);
			}
		}

		/// <summary>
		/// Replaces the previous list with the current statuses. Both lists must be non-null, as
		/// ResetStatuses leaves them.
		/// </summary>
		public void MarkCurrentStatusesAsPrevious()
		{
			_runtimeData.PreviousStatuses.Clear();
			for (int i = 0; i < _runtimeData.CurrentStatuses.Count; i++)
			{
				_runtimeData.PreviousStatuses.Add(_runtimeData.CurrentStatuses[i]);
			}
		}

		/// <summary>
		/// Replaces the runtime entry for the given need with the matching entry from
		/// GetMutableNeeds. The defaults are fetched only when a runtime match exists. If the need
		/// is missing from either list, nothing changes, and if several defaults match, the last
		/// one wins.
		/// </summary>
		public void ResetNeed(CharacterNeed need)
		{
			for (int i = 0; i < _runtimeData.CurrentNeeds.Count; i++)
			{
				if (_runtimeData.CurrentNeeds[i].Need.Equals(need))
				{
					List<CharacterNeedParameters> defaultNeeds = _staticData.GetMutableNeeds();
					for (int j = 0; j < defaultNeeds.Count; j++)
					{
						if (defaultNeeds[j].Need.Equals(need))
						{
							_runtimeData.CurrentNeeds[i] = defaultNeeds[j];
						}
					}
				}
			}
		}

		/// <summary>
		/// Same lookup as ResetNeed, applied to attributes; if several defaults match, the last one
		/// wins.
		/// </summary>
		public void ResetAttribute(CharacterAttribute attribute)
		{
			for (int i = 0; i < _runtimeData.CurrentAttributes.Count; i++)
			{
				if (_runtimeData.CurrentAttributes[i].Attribute.Equals(attribute))
				{
					List<CharacterAttributeValue> defaultAttributes = _staticData.GetMutableAttributes();
					for (int j = 0; j < defaultAttributes.Count; j++)
					{
						if (defaultAttributes[j].Attribute.Equals(attribute))
						{
							_runtimeData.CurrentAttributes[i] = defaultAttributes[j];
						}
					}
				}
			}
		}

		public override string ToString()
		{
			return ID;
		}
		
		public void Lock()
		{
			_runtimeData.Locked = true;
		}

		public void Unlock()
		{
			_runtimeData.Locked = false;
		}
		
		/// <summary>
		/// Virtual, so subclasses can override it. The base version allows locking only while the
		/// character is unlocked.
		/// </summary>
		public virtual bool CanLock()
		{
			return _runtimeData.Locked == false;
		}

		/// <summary>
		/// Adds this character as a parameter source only once, then re-runs localization so texts
		/// using its parameters pick up its values. Repeated calls skip both steps.
		/// </summary>
		public void RegisterInI2Loc()
		{
			if (!LocalizationManager.ParamManagers.Contains(this))
			{
				LocalizationManager.ParamManagers.Add(this);
				LocalizationManager.LocalizeAll(true);
			}
		}

		public void UnregisterFromI2Loc()
		{
			LocalizationManager.ParamManagers.Remove(this);
		}

		private void OnDisable()
		{
			LocalizationManager.ParamManagers.Remove(this); //could be problematic for multiple char scrips instances
		}
        
		/// <summary>
		/// Answers exact names for name, surname and full name; for example, CHARACTER_FULL_NAME
		/// gives Name and Surname joined by one space. CHARACTER_SEX is matched by prefix. Any
		/// other CHARACTER-prefixed name gives null.
		/// </summary>
		public string GetParameterValue(string param) 
		{
			if (!param.StartsWith(CHARACTER_PREFIX))
			{
				return null;
			}

			if(param == CHARACTER_NAME) 
			{
				return _staticData.Name; 
			}
			
			if(param == CHARACTER_SURNAME) 
			{
				return _staticData.Surname; 
			}
			
			if(param == CHARACTER_FULL_NAME) 
			{
				return _staticData.Name + " " + _staticData.Surname; 
			}
			
			if(param.StartsWith(CHARACTER_SEX)) 
			{
				return GetOptionBySex(param); 
			}
			
			return null;
		}
		
		#region Saving

        /// <summary>
        /// Registers with the save event on enable; Register does the same explicitly and
        /// Unregister reverses it.
        /// </summary>
        void OnEnable()
        {
	        _saveEvent.RegisterListener(this);
        }

        /// <summary>
        /// Builds a CharacterWrapper and returns it as JsonUtility JSON. Statuses and attributes
        /// are stored by id only, and needs are stored by value and status in list order, which
        /// Deserialize relies on.
        /// </summary>
        public string Serialize()
        {
	        CharacterWrapper characterWrapper = new CharacterWrapper
	        { 
		        ID = _runtimeData.CharacterId,
		        IsCaptain = _runtimeData.IsCaptain,
		        CurrentStatusesID = new List<string>(),
		        PreviousStatusesID = new List<string>(),
		        Needs = new List<NeedWrapper>(),
		        History = _runtimeData.CharacterHistory,
		        IsLocked = _runtimeData.Locked,
		        ShowsEndOfGameSlide = _runtimeData.ShowsEndOfGameSlide,
		        Attributes = new List<AttributeWrapper>()
	        };

	        //Serialize statuses
	        for (int i = 0; i < _runtimeData.CurrentStatuses.Count; i++)
	        {
		        characterWrapper.CurrentStatusesID.Add(_runtimeData.CurrentStatuses[i].Id);
	        }

	        for (int i = 0; i < _runtimeData.PreviousStatuses.Count; i++)
	        {
		        characterWrapper.PreviousStatusesID.Add(_runtimeData.PreviousStatuses[i].Id);
	        }
	        
	        //Serialize needs
	        for (int i = 0; i < _runtimeData.CurrentNeeds.Count; i++)
	        {
		        NeedWrapper need = new NeedWrapper
		        { NeedStatus = _runtimeData.CurrentNeeds[i].GetNeedStatus(), Value = _runtimeData.CurrentNeeds[i].Value };
		        characterWrapper.Needs.Add(need);
	        }
	        
	        //Serialize attributes
	        for (int i = 0; i < _runtimeData.CurrentAttributes.Count; i++)
	        {
		        characterWrapper.Attributes.Add(new AttributeWrapper
		        {
			        ID = _runtimeData.CurrentAttributes[i].Attribute.Id,
			        Value = _runtimeData.CurrentAttributes[i].Value
		        });
	        }

	        return JsonUtility.ToJson(characterWrapper);
        }

        /// <summary>
        /// Restores runtime state from JSON produced by Serialize. Status ids are resolved through
        /// the save event and cast to CharacterStatus. Empty ids are skipped with a warning, so a
        /// restored list can be shorter than the saved one.
        /// </summary>
        public void Deserialize(string jsonData)
        {
	        CharacterWrapper characterWrapper = JsonUtility.FromJson<CharacterWrapper>(jsonData);
	        
	        _runtimeData.CharacterId = characterWrapper.ID;
	        _runtimeData.IsCaptain = characterWrapper.IsCaptain;
	        _runtimeData.Locked = characterWrapper.IsLocked;
	        _runtimeData.ShowsEndOfGameSlide = characterWrapper.ShowsEndOfGameSlide;
	        // The status lists must already exist here, as they do after Reset.
	        _runtimeData.CurrentStatuses.Clear();
	        for (int i = 0; i < characterWrapper.CurrentStatusesID.Count; i++)
	        {
		        if (!string.IsNullOrEmpty(characterWrapper.CurrentStatusesID[i]))
		        {
			        _runtimeData.CurrentStatuses.Add((CharacterStatus) _saveEvent.GetReferenceObjectByID(characterWrapper.CurrentStatusesID[i]));
		        }
		        else
		        {
			        Debug.LogWarningFormat("Current status id is null or empty - index {0} character {1} in character deserialization", i, characterWrapper.ID);
		        }
	        }
	        
	        _runtimeData.PreviousStatuses.Clear();
	        for (int i = 0; i < characterWrapper.PreviousStatusesID.Count; i++)
	        {
		        if (!string.IsNullOrEmpty(characterWrapper.PreviousStatusesID[i]))
		        {
			        _runtimeData.PreviousStatuses.Add((CharacterStatus) _saveEvent.GetReferenceObjectByID(characterWrapper.PreviousStatusesID[i]));
		        }
		        else
		        {
			        Debug.LogWarningFormat("Previous status id is null or empty - index {0} character {1} in character deserialization", i, characterWrapper.ID);
		        }
	        }

	        //Deserialize Needs:
	        if (characterWrapper.Needs.Count > _runtimeData.CurrentNeeds.Count)
	        {
		        throw new UnityException(GetNeedsMismatchErrorMessage(characterWrapper));
	        }
	        for (int i = 0; i < characterWrapper.Needs.Count; i++)
	        {
		        NeedWrapper needWrapper = characterWrapper.Needs[i];
		        _runtimeData.CurrentNeeds[i].Value = needWrapper.Value;
		        _runtimeData.CurrentNeeds[i].SetNeedStatus(needWrapper.NeedStatus);
	        }
	        
	        _runtimeData.CharacterHistory = characterWrapper.History;

	        //Deserialize attributes
	        if (characterWrapper.Attributes != null)
	        {
		        if (characterWrapper.Attributes.Count > 0)
		        {
			        for (int i = 0; i < characterWrapper.Attributes.Count; i++)
			        {
				        AttributeWrapper attributeWrapper = characterWrapper.Attributes[i];
				        _runtimeData.SetAttributeValue(attributeWrapper.ID, attributeWrapper.Value);
			        }
		        }
	        }
        }

        /// <summary>
        /// Builds the exception text: the saved need count, then each current need id on its own
        /// line.
        /// </summary>
        private string GetNeedsMismatchErrorMessage(CharacterWrapper wrapper)
        {
	        StringBuilder sb = new StringBuilder("Error during character deserialization. The Need count in the serialized wrapper exceeds the need count in the character.");
	        sb.AppendLine();
	        sb.AppendLine(string.Format("Needs count in wrapper: {0}", wrapper.Needs.Count));
	        sb.AppendLine("Current character needs:");
	        foreach (CharacterNeedParameters need in _runtimeData.CurrentNeeds)
	        {
		        sb.AppendLine(need.Need.Id);
	        }
	        
	        return sb.ToString();
        }

		public void DefaultData()
        {
	        
        }

        public void Register()
        {
	        _saveEvent.RegisterListener(this);
        }

        public void Unregister()
        {
	        _saveEvent.UnregisterListener(this);
        }

        /// <summary>
        /// The save identity is the asset Guid, which the Equals overloads also compare.
        /// </summary>
        public string ID => Guid;

        public void ResetData()
        {
	        Reset();
        }

        #endregion
    }
}
