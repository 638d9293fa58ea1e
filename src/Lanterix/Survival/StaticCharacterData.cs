/*
 * Describes the fixed data of one character as set in the inspector: body prefab, names, goal,
 * epilogues, personality responses, decks, status behaviours, starting statuses, initial
 * attributes and needs, icons, and voice sound. The class only reads this data. Attributes and
 * needs are handed out as new lists filled with each entry's GetMutableCopy result. Lookups find a
 * status behaviour by status or by id, and sort a personality profile into positive, negative or
 * neutral.
 */
using UnityEngine;
using System.Collections.Generic;
using RG.Core.Base;
using RG.Lanterix.GoalEditor;
using I2.Loc;
using RG.Lanterix.Common;
using RG.Lanterix.EventEditor;
using RG.Lanterix.EndGameEditor;

namespace RG.Lanterix.Survival
{
	[System.Serializable]
	public class StaticCharacterData
	{
		[Tooltip("A prefab with CharacterBody component and the necessary children.")]
		[SerializeField] GameObject _bodyPrefab;
		
		[SerializeField] LocalizedString _name = null;
		[SerializeField] LocalizedString _surname = null;
		
		[SerializeField] Goal _personalGoal;
		[Tooltip("Character epilogue")]
		[SerializeField] EndGameCanvas _personalEpilogue;
		[Tooltip("Captain epilogue")]
		[SerializeField] EndGameCanvas _captainEpilogue;
		[Tooltip("The personality profiles the character responds positively to.")]
		[SerializeField] PersonalityProfile[] _positiveResponse;
		[Tooltip("The personality profiles the character responds negatively to.")]
		[SerializeField] PersonalityProfile[] _negativeResponse;
		[SerializeField] bool _female = true;
		[Tooltip("The captains gender must fit this value\nto unlock the romance deck with this character.\nIf set to NONE, the romance deck cannot be unlocked.")]
		[SerializeField] ERomanticInterests _romanticInterest;
		[Tooltip("The decks that should be unlocked when the designer decides that the characters enter a relationship.")]
		[SerializeField] Deck[] _romanceDecks;
		[Tooltip("The decks that should be unlocked in the event run\nwhen the morale of the character rises above the threshold.")]
		[SerializeField] Deck[] _frienshipDecks;
		[Tooltip("The decks that should be unlocked in the event run\nwhen the morale of the character falls below the threshold.")]
		[SerializeField] Deck[] _adversityDecks;
		[SerializeField] CharacterDeckList _characterDecks;
		[Tooltip("A list defining what events should be run\nwhen the character enters/exits/remains in various statuses.\nShould contain entries for all statuses.")]
		[SerializeField] CharacterStatusBehaviour[] _statusBehaviours;
		[SerializeField] CharacterStatus[] _startingStatuses;

		[Tooltip("A list defining the initial values of the characters attributes.\nShould contain entries for all attributes.")]
		[SerializeField] CharacterAttributeValue[] _attributes;
		[Tooltip("A list defining the needs of the character and related parameters.\nShould contain entries for all needs.")]
		[SerializeField] CharacterNeedParameters[] _needs;
		[SerializeField] CharacterIcons _icons;
		[SerializeField] LocalizedString _iconTerm;
		[SerializeField] LocalizedString _description = null;
		[Tooltip("The sound event set in this SoundSlot will be played back on click by this script. If null is set, the sound will not be played.")]
		[SerializeField] SoundSlot _soundSlot;

		public LocalizedString Name { get => _name; }
		public LocalizedString Surname { get => _surname; }
		public SoundSlot VoiceOver { get => _soundSlot; }
		/// <summary>
		/// Joins the two LocalizedString fields with a space. The resulting text depends on how
		/// LocalizedString converts to a string.
		/// </summary>
		public string FullName { get => string.Format("{0} {1}", _name, _surname); }
		public Goal PersonalGoal { get => _personalGoal; }
		public EndGameCanvas CaptainEpilogue { get => _captainEpilogue; }
		public EndGameCanvas PersonalEpilogue { get => _personalEpilogue; }
		public PersonalityProfile[] PositiveResponse { get => _positiveResponse; }
		public PersonalityProfile[] NegativeResponse { get => _negativeResponse; }
		public bool Female { get => _female; }
		public ERomanticInterests RomanticInterest { get => _romanticInterest; }
		public Deck[] RomanceDecks { get => _romanceDecks; }
		public Deck[] FriendshipDecks { get => _frienshipDecks; }
		public Deck[] AdversityDecks { get => _adversityDecks; }
		public CharacterStatusBehaviour[] StatusBehaviours { get => _statusBehaviours; }
		public CharacterStatus[] StartingStatuses { get => _startingStatuses; }
		public CharacterAttributeValue[] Attributes { get { return _attributes; } }
		public CharacterNeedParameters[] Needs { get { return _needs; } }
		public CharacterIcons Icons { get { return _icons; } }
		public GameObject BodyPrefab { get { return _bodyPrefab; } }
		public CharacterDeckList CharacterDecks { get { return _characterDecks; } }
		public LocalizedString Description { get => _description; }
		public LocalizedString IconTerm { get => _iconTerm; }
		
		/// <summary>
		/// Returns the first authored attribute whose Attribute accepts the id, or null. It reads
		/// the serialized array, not any runtime values.
		/// </summary>
		public CharacterAttributeValue GetAttributeById(string id)
		{
			for (int i = 0; i < _attributes.Length; i++)
			{
				if (_attributes[i].Attribute.Is(id))
				{
					return _attributes[i];
				}
			}

			return null;
		}

		/// <summary>
		/// Matches by the status's Id rather than by the status object.
		/// </summary>
		public CharacterStatusBehaviour GetBehaviourForStatus(CharacterStatus status)
		{
			return GetBehaviourForStatus(status.Id);
		}

		/// <summary>
		/// Returns the first behaviour whose Status accepts the id. When none does, it logs a
		/// warning and returns null, so callers must handle null.
		/// </summary>
		public CharacterStatusBehaviour GetBehaviourForStatus(string statusId)
		{
			for (int i = 0; i < _statusBehaviours.Length; i++)
			{
				if (_statusBehaviours[i].Status.Is(statusId))
				{
					return _statusBehaviours[i];
				}
			}
			Debug.LogWarning(
				string.Format("No behaviour found for status with id {0}!",
				statusId));
			return null;
		}

		/// <summary>
		/// Builds a new list on every call with one GetMutableCopy per authored attribute, in the
		/// same order. The list type matches RuntimeCharacterData.CurrentAttributes.
		/// </summary>
		public List<CharacterAttributeValue> GetMutableAttributes()
		{
			List<CharacterAttributeValue> ret = new List<CharacterAttributeValue>();
			for (int i = 0; i < _attributes.Length; i++)
			{
				ret.Add(_attributes[i].GetMutableCopy());
			}
			return ret;
		}

		/// <summary>
		/// Does the same as GetMutableAttributes for needs. The list type matches
		/// RuntimeCharacterData.CurrentNeeds.
		/// </summary>
		public List<CharacterNeedParameters> GetMutableNeeds()
		{
			List<CharacterNeedParameters> ret = new List<CharacterNeedParameters>();
			for (int i = 0; i < _needs.Length; i++)
			{
				ret.Add(_needs[i].GetMutableCopy());
			}
			return ret;
		}

		/// <summary>
		/// Positive responses are checked first, so a profile listed in both arrays counts as
		/// POSITIVE. Matching is by the profile's Id, and a profile in neither array is NEUTRAL.
		/// </summary>
		public AttitudeTowardsPersonalityProfile GetAttitudeTowardsPersonalityProfile(PersonalityProfile profile)
		{
			for (int i = 0; i < _positiveResponse.Length; i++)
			{
				if (_positiveResponse[i].Is(profile.Id))
				{
					return AttitudeTowardsPersonalityProfile.POSITIVE;
				}
			}

			for (int i = 0; i < _negativeResponse.Length; i++)
			{
				if (_negativeResponse[i].Is(profile.Id))
				{
					return AttitudeTowardsPersonalityProfile.NEGATIVE;
				}
			}

			return AttitudeTowardsPersonalityProfile.NEUTRAL;
		}
	}
}
