/*
 * Defines character attributes whose float values map to designer-set levels, each with icons, a
 * localized name and a scavenge value. It also defines a per-character value holder that clamps
 * writes to 0..1 and accepts them only when marked mutable. A static helper combines the attribute
 * values of living crew drawn on the ship into one team value.
 */
using System;
using I2.Loc;
using RG.Core.Base;
using RG.Lanterix.Common;
using UnityEngine;

namespace RG.Lanterix.Survival
{
	[Serializable]
	public struct AttributeLevel
	{
		[SerializeField]
		private SRange _range;
		[SerializeField]
		private Sprite _icon;
		[SerializeField]
		private Sprite _teamIcon;
		[SerializeField]
		private LocalizedString _name;
		[SerializeField]
		private float _scavengeValue;

        #region Properties

        public SRange Range
        {
	        get { return _range; }
        }

        /// <summary>
        /// Prefers a sprite that ContentManager finds under the serialized sprite's name and falls
        /// back to the serialized sprite. _icon must be set, because its name is read first.
        /// </summary>
        public UnityEngine.Sprite Icon
        {
	        get
	        {
		        Sprite loadedSprite = ContentManager.GetSprite(_icon.name);
		        if(loadedSprite != null)
		        {
			        return loadedSprite;
		        }

		        return _icon;
	        }
        }

        /// <summary>
        /// Same lookup as Icon, applied to the team sprite.
        /// </summary>
        public Sprite TeamIcon
        {
	        get
	        {
		        Sprite loadedSprite = ContentManager.GetSprite(_teamIcon.name);
		        if (loadedSprite != null)
		        {
			        return loadedSprite;
		        }

		        return _teamIcon;
	        }
        }

        public LocalizedString Name {
	        get { return _name; }
        }
        public float ScavengeValue {
	        get { return _scavengeValue; }
        }
        
        #endregion
	}

	[Serializable]
	[CreateAssetMenu(menuName = "60 Lanterix!/Characters/New Attribute", fileName = "New Attribute")]
	public class CharacterAttribute : CharacterProperty
	{
		[SerializeField]
		private AttributeLevel[] _levels;

		/// <summary>
		/// Returns the first level, in array order, whose range contains the value, passing true to
		/// SRange.Contains. With no match it logs an error and returns a default level.
		/// </summary>
		public AttributeLevel GetAttributeLevel(float value)
		{
			for (int i = 0; i < _levels.Length; i++)
			{
				if (_levels[i].Range.Contains(value, true))
				{
					return _levels[i];
				}
			}

			Debug.LogError(string.Format("There is no attribute level for this value {0} in {1}", value, name));
			return new AttributeLevel();
		}

		/// <summary>
		/// Example: 4 characters in game, two of them alive on ship with values 0.6 and 0.8. The
		/// sum is 1.4, and 1.4 / 4 * 0.5 = 0.175; adding the captain term 4 * 0.125 = 0.5 gives
		/// 0.675. The captain term counts every character in game, alive or not.
		/// </summary>
		public static float CalculateTeamAttributeValue(string attributeId)
		{		
			const int ATTRIBUTE_COUNT = 4;

			var characters = CharacterManager.Instance.GetCharacterList().CharactersInGame;
			float captainValue = characters.Count * 0.125f;
			float sum = 0;

			for (int i = 0; i < CharacterManager.Instance.GetCharacterList().CharactersInGame.Count; i++)
			{
				if (characters[i].RuntimeData.IsAlive() && characters[i].RuntimeData.IsDrawnOnShip())
				{
					sum += characters[i].RuntimeData.GetAttributeById(attributeId).Value;
				}
			}

			float avgWithCrewSpecialistBonus = (sum / ATTRIBUTE_COUNT) * 0.5f;

			return avgWithCrewSpecialistBonus + captainValue; 
		}
	}

	[Serializable]
	public class CharacterAttributeValue
	{
		[SerializeField, Tooltip("This field decides whether the value of the attribute can be changed in code (in runtime).\nIf you don't know what to set it to, set it to false.")]
		private bool _isMutable;
		[SerializeField]
		private CharacterAttribute _attribute;
		[SerializeField, Range(0, 1)]
		private float _value = 0.5f;
		public CharacterAttribute Attribute
		{
			get { return _attribute; }
		}
		public float Value
		{
			get
			{
				return _value;
			}
			set
			{
				if (_isMutable)
				{
					// Clamps the value to [0,1]: for example, 1.3 becomes 1 and -0.2 becomes 0.
					_value = Mathf.Min(value, 1f);
					_value = Mathf.Max(_value, 0f);
				}
				else
				{
					throw new AccessViolationException("Attempting to change the value in CharacterAttributeValue instance marked as immutable");
				}
			}
		}

		/// <summary>
		/// Returns a new instance marked mutable, with the same attribute reference and value, and
		/// leaves the source's own mutability unchanged.
		/// </summary>
		public CharacterAttributeValue GetMutableCopy()
		{
			return new CharacterAttributeValue()
			{
				_isMutable = true,
				_attribute = _attribute,
				_value = _value
			};
		}
	}
}
