/*
 * Holds the changing state of one character during a run: its id, captain flag, current and
 * previous statuses, attribute values, need values and a history of localized text updates. Need
 * values change through ChangeNeedValue, ChangeNeedValueWithLimit or SetNeedValue. When their
 * guards pass, each clamps to 0..1, logs a NeedStatsEntry to StatsManager and swaps the status
 * tied to the old need level for the one tied to the new level. Most queries scan the current
 * statuses and combine one flag from each. Several getters return a reused member list that is
 * cleared and refilled on every call, so a caller must copy a result before calling the same
 * getter again.
 */
using UnityEngine;
using System.Collections.Generic;
using RG.Lanterix.Common;
using I2.Loc;

namespace RG.Lanterix.Survival
{
	[System.Serializable]
	public class RuntimeCharacterData
	{
		/// <summary>
		/// Used two ways: a value stopped at a threshold is placed this far on the near side of it,
		/// and daily changes no larger than this are skipped as zero.
		/// </summary>
		const float THRESHOLD_SAFETY_MARGIN = 0.001f;

		[SerializeField] string _characterId;
		[SerializeField] bool _isCaptain;
		[SerializeField] bool _locked;
		[SerializeField] List<CharacterStatus> _currentStatuses = new List<CharacterStatus>();
		[SerializeField] List<CharacterStatus> _previousStatuses = new List<CharacterStatus>();
		[SerializeField] List<CharacterAttributeValue> _currentAttributes = new List<CharacterAttributeValue>();
		[SerializeField] List<CharacterNeedParameters> _currentNeeds = new List<CharacterNeedParameters>();
		[SerializeField] bool _showsEndOfGameSlide = true;
		/// <summary>
		/// AddTextUpdate appends to this list in call order.
		/// </summary>
		[SerializeField] List<LocalizedString> _characterHistory = new List<LocalizedString>();

		/// <summary>
		/// Scratch lists reused by the getters below. Each getter clears its list first, so a
		/// reference it returned earlier is overwritten by the next call.
		/// </summary>
		List<CharacterStatus> statusesGained = new List<CharacterStatus>();
		List<CharacterStatus> statusesLost = new List<CharacterStatus>();
		List<CharacterNeed> needsIgnoring= new List<CharacterNeed>();
		List<IItem> dissalowedRemedies = new List<IItem>();
		List<IItem> remediesRequiringStatus = new List<IItem>();
		List<CharacterNeed> needsIgnoringDailyChanges = new List<CharacterNeed>();

		public string CharacterId { get { return _characterId; } set { _characterId = value; } }
		public bool IsCaptain { get { return _isCaptain; }
			set { _isCaptain = value;
				if (_isCaptain)
				{
					// Walks backwards so RemoveAt does not shift an unvisited entry into the
					// current index. Setting the flag back to false does not restore removed
					// needs.
					for (int i = _currentNeeds.Count - 1; i >= 0; i--)
					{
						if (!_currentNeeds[i].Need.CanBeHadByCaptain)
						{
							_currentNeeds.RemoveAt(i);
						}
					}
				}
			} }
		public bool ShowsEndOfGameSlide { get { return _showsEndOfGameSlide; } set { _showsEndOfGameSlide = value; } }
		public List<CharacterStatus> CurrentStatuses { get { return _currentStatuses; } set { _currentStatuses = value; } }
		public List<CharacterAttributeValue> CurrentAttributes { get { return _currentAttributes; } set { _currentAttributes = value; } }
		public List<CharacterNeedParameters> CurrentNeeds { get { return _currentNeeds; } set { _currentNeeds = value; } }
		public bool Locked { get { return _locked; } set { _locked = value; } }

		public List<CharacterStatus> PreviousStatuses { get { return _previousStatuses; } set { _previousStatuses = value; } }
		public List<LocalizedString> CharacterHistory { get { return _characterHistory; } set { _characterHistory = value; } }
		public void AddTextUpdate(LocalizedString update)
		{
			_characterHistory.Add(update);
		}

		public void ChangeNeedValue(string needId, float valueChange)
		{
			CharacterNeedParameters need = GetNeedById(needId);
			// The change is dropped without notice when the id is unknown, when any status ignores
			// all need changes, or when some status lists this need among those ignoring all
			// changes.
			if ( need != null && !HasStatusIgnoringAllNeedChanges() && !GetNeedsIgnoringAllChanges().Contains(need.Need) )
			{
				// The level is read before the change so that a crossing can be detected
				// afterwards. Example: 0.95 plus 0.1 is 1.05, which clamps to 1.
				CharacterNeedParameters.ECharacterNeedStatus previousStatus = need.GetNeedStatus();
				need.Value+= valueChange;
				need.Value = Mathf.Clamp(need.Value, 0f, 1f);

	            NeedStatsEntry entry = new NeedStatsEntry();
	            entry.CharacterId = CharacterId;
	            entry.NeedId = needId;
	            entry.Value = need.Value;
	            StatsManager.Instance.AddNeedStatsEntry(entry);

				if (previousStatus != need.GetNeedStatus())
				{
					//If the need status changed and the need allows the character to have
					//only one need status of its type at a time.
					if (need.AllowStatusRemoval(previousStatus))
					{
						//The character has gotten better or worse in this need.
						//Remove the old status and add the new one.
						if (need.CachedStatus != null)
						{
							RemoveStatus(need.CachedStatus);
							need.CachedStatus = null;
						}
						// RemoveStatus does nothing for null or for a status the character lacks,
						// so an old level that maps to no status causes no error.
						RemoveStatus(need.GetCharacterStatusForNeedStatus(previousStatus));
					}
					else
					{
						//If the character cannot lose the previous status,
						//cache it to remove later.
						need.CachedStatus = need.GetCharacterStatusForNeedStatus(previousStatus);
					}

					//And add the new one.
					AddStatus(need.GetCharacterStatusForNeedStatus(need.GetNeedStatus()));
				}
			}
		}

		/// <summary>
		/// Applies a change but stops the value just short of the thresholds of need levels listed
		/// as preventing return from an expedition. When a need has no such levels, it hands off to
		/// ChangeNeedValue. Example of a rise: Value 0.6, change 0.2, HighValueThreshold 0.7 with
		/// HIGH listed gives 0.8, which is cut to 0.699.
		/// </summary>
		public void ChangeNeedValueWithLimit(string needId, float valueChange)
		{
			CharacterNeedParameters need = GetNeedById(needId);
			if ( need != null && !HasStatusIgnoringAllNeedChanges() && !GetNeedsIgnoringAllChanges().Contains(need.Need) )
			{
				if (CanChangesToNeedPreventCharacterFromReturningFromExpedition(need))
				{
					ChangeNeedValue(needId, valueChange);
					return;
				}

				float value = need.Value + valueChange;
				List<CharacterNeedParameters.ECharacterNeedStatus> limiters = need.GetCharacterNeedStatusesPreventingReturningFromExpedition();
				// A HIGH or LOW threshold check fires only when the old value is below the
				// threshold and the new one reaches or passes it. The checks run in order, so a
				// later match replaces an earlier cap. The MAX cap of 0.999 applies whatever the
				// old value was.
				if (valueChange > 0)
				{
					if (limiters.Contains(CharacterNeedParameters.ECharacterNeedStatus.MAX) && value >= 1f)
					{
						value = 0.999f;
					}
					if (limiters.Contains(CharacterNeedParameters.ECharacterNeedStatus.HIGH) && value >= need.HighValueThreshold && need.Value < need.HighValueThreshold)
					{
						value = need.HighValueThreshold - THRESHOLD_SAFETY_MARGIN;
					}
					if (limiters.Contains(CharacterNeedParameters.ECharacterNeedStatus.LOW) && value >= need.RiseToLowValueThreshold && need.Value < need.RiseToLowValueThreshold)
					{
						value = need.RiseToLowValueThreshold - THRESHOLD_SAFETY_MARGIN;
					}
				}
				else
				{
					// Falls mirror the rises using the FallToHigh and Low thresholds, with the
					// margin added instead of subtracted. The MIN cap lifts any result at or below
					// zero to 0.001.
					if (limiters.Contains(CharacterNeedParameters.ECharacterNeedStatus.HIGH) && value <= need.FallToHighValueThreshold && need.Value > need.FallToHighValueThreshold)
					{
						value = need.FallToHighValueThreshold + THRESHOLD_SAFETY_MARGIN;
					}
					if (limiters.Contains(CharacterNeedParameters.ECharacterNeedStatus.LOW) && value <= need.LowValueThreshold && need.Value > need.LowValueThreshold)
					{
						value = need.LowValueThreshold + THRESHOLD_SAFETY_MARGIN;
					}
					if (limiters.Contains(CharacterNeedParameters.ECharacterNeedStatus.MIN) && value <= 0)
					{
						value = THRESHOLD_SAFETY_MARGIN;
					}
				}
				// This goes through SetNeedValue, which clamps, logs and swaps statuses but
				// neither reads nor updates CachedStatus.
				SetNeedValue(needId, value);
			}
		}

		/// <summary>
		/// True when the need has no levels that prevent return from an expedition, meaning no
		/// capping is needed.
		/// </summary>
		bool CanChangesToNeedPreventCharacterFromReturningFromExpedition(CharacterNeedParameters need)
		{
			return need.GetCharacterNeedStatusesPreventingReturningFromExpedition().Count == 0;
		}

		/// <summary>
		/// Unknown ids are ignored. The result is clamped to 0..1 and, unlike need changes, is
		/// neither logged nor tied to statuses.
		/// </summary>
		public void ChangeAttributeValue(string attributeId, float valueChange)
		{
			CharacterAttributeValue attribute = GetAttributeById(attributeId);
			if (attribute != null)
			{
				attribute.Value+= valueChange;
				attribute.Value = Mathf.Clamp(attribute.Value, 0f, 1f);
			}
		}

		/// <summary>
		/// Sets an absolute value without the ignore checks that ChangeNeedValue applies. On a
		/// level change it removes the old level's status and adds the new one, with no
		/// CachedStatus handling.
		/// </summary>
		public void SetNeedValue(string needId, float value)
		{
			CharacterNeedParameters need = GetNeedById(needId);
			if (need != null)
			{
				CharacterNeedParameters.ECharacterNeedStatus previousStatus = need.GetNeedStatus();
				need.Value = Mathf.Clamp(value, 0f, 1f);

	            NeedStatsEntry entry = new NeedStatsEntry();

	            entry.CharacterId = CharacterId;
	            entry.NeedId = needId;
	            entry.Value = need.Value;
	            StatsManager.Instance.AddNeedStatsEntry(entry);

				if (previousStatus != need.GetNeedStatus())
				{
					//If the need status changed - remove the previous
					//status and add the new one.
					RemoveStatus(need.GetCharacterStatusForNeedStatus(previousStatus));
					AddStatus(need.GetCharacterStatusForNeedStatus(need.GetNeedStatus()));
				}
			}
		}

		/// <summary>
		/// Unknown ids are ignored, and the value is clamped to 0..1 after assignment.
		/// </summary>
		public void SetAttributeValue(string attributeId, float value)
		{
			CharacterAttributeValue attribute = GetAttributeById(attributeId);
			if (attribute != null)
			{
				attribute.Value = value;
				attribute.Value = Mathf.Clamp(attribute.Value, 0f, 1f);
			}
		}

		/// <summary>
		/// Applies each need's DailyValueChange through ChangeNeedValue, so the all-change ignore
		/// checks also apply. The whole update is skipped if any status ignores daily changes. A
		/// single need is skipped if some status lists it, or if its change is within 0.001 of
		/// zero.
		/// </summary>
		public void UpdateNeedsWithDailyChanges()
		{
			if (!IgnoresDailyNeedChanges())
			{
				List<CharacterNeed> ignored = GetNeedsIgnoringDailyChanges();
				for (int i = 0; i < CurrentNeeds.Count; i++)
				{
					if (ignored == null || !ignored.Contains(CurrentNeeds[i].Need))
					{
						if (Mathf.Abs(CurrentNeeds[i].DailyValueChange) > THRESHOLD_SAFETY_MARGIN)
						{
							ChangeNeedValue(CurrentNeeds[i].Need.Id, CurrentNeeds[i].DailyValueChange);
						}
					}
				}
			}
		}

		/// <summary>
		/// AddStatus and RemoveStatus keep the current status list free of null and duplicates, and
		/// do nothing for null or for a status already present or already absent.
		/// </summary>
		public void AddStatus(CharacterStatus status)
		{
			if (status != null && !_currentStatuses.Contains(status))
			{
				_currentStatuses.Add(status);
			}
		}

		public void RemoveStatus(CharacterStatus status)
		{
			if (status != null && _currentStatuses.Contains(status))
			{
				_currentStatuses.Remove(status);
			}
		}

		/// <summary>
		/// Matches by id through Is, unlike the flag-based queries below.
		/// </summary>
		public bool IsOnExpedition()
		{
			for (int i = 0; i < _currentStatuses.Count; i++)
			{
				if (_currentStatuses[i].Is("status_onexpedition")) return true;
			}

			return false;
		}

		/// <summary>
		/// An empty status list counts as alive, and any single status with IsDead makes the
		/// character dead.
		/// </summary>
		public bool IsAlive()
		{
			for (int i = 0; i < _currentStatuses.Count; i++)
			{
				if (_currentStatuses[i].IsDead) return false;
			}

			return true;
		}

		/// <summary>
		/// Requires every status to allow drawing, so this is true for an empty list.
		/// </summary>
		public bool IsDrawnOnShip()
		{
			for (int i = 0; i < _currentStatuses.Count; i++)
			{
				if (!_currentStatuses[i].AllowsDrawingInShip) return false;
			}

			return true;
		}

		public bool IgnoresDailyNeedChanges()
		{
			for (int i = 0; i < _currentStatuses.Count; i++)
			{
				if (_currentStatuses[i].IgnoresDailyNeedChanges) return true;
			}

			return false;
		}

		public bool HasEndGameStatus()
		{
			for (int i = 0; i < _currentStatuses.Count; i++)
			{
				if (_currentStatuses[i].EndsGameIfCaptainHasIt) return true;
			}

			return false;
		}

		/// <summary>
		/// Each of these Preventing queries returns true as soon as one status lacks the matching
		/// Allows flag, and false for an empty list.
		/// </summary>
		public bool HasStatusPreventingGoingOnExpeditions()
		{
			for (int i = 0; i < _currentStatuses.Count; i++)
			{
				if (!_currentStatuses[i].AllowsGoingOnExpedition) return true;
			}

			return false;
		}

		public bool HasStatusPreventingSelectionInEventChoices()
		{
			for (int i = 0; i < _currentStatuses.Count; i++)
			{
				if (!_currentStatuses[i].AllowsSelectionInEventChoice) return true;
			}

			return false;
		}

		public bool HasStatusPreventingRationing()
		{
			for (int i = 0; i < _currentStatuses.Count; i++)
			{
				if (!_currentStatuses[i].AllowsRationing) return true;
			}

			return false;
		}

		public bool HasStatusIgnoringAllNeedChanges()
		{
			for (int i = 0; i < _currentStatuses.Count; i++)
			{
				if (_currentStatuses[i].IgnoresAllNeedChanges) return true;
			}

			return false;
		}

		public bool HasStatusPreventingReturnFromExpedition()
		{
			for (int i = 0; i < _currentStatuses.Count; i++)
			{
				if (_currentStatuses[i].PreventsReturnFromExpedition) return true;
			}

			return false;
		}

		/// <summary>
		/// Compares CurrentStatuses against PreviousStatuses using List.Contains. Nothing in this
		/// class writes PreviousStatuses except its setter, so the caller decides when that
		/// snapshot is taken.
		/// </summary>
		public List<CharacterStatus> GetStatusesGained()
		{
			statusesGained.Clear();
			for (int i = 0; i < CurrentStatuses.Count; i++)
			{
				if (!PreviousStatuses.Contains(CurrentStatuses[i]))
				{
					statusesGained.Add(CurrentStatuses[i]);
				}
			}

			return statusesGained;
		}

		/// <summary>
		/// Example: previous {A, B} and current {B, C} give lost {A}, and GetStatusesGained gives
		/// {C}.
		/// </summary>
		public List<CharacterStatus> GetStatusesLost()
		{
			statusesLost.Clear();
			for (int i = 0; i < PreviousStatuses.Count; i++)
			{
				if (!CurrentStatuses.Contains(PreviousStatuses[i]))
				{
					statusesLost.Add(PreviousStatuses[i]);
				}
			}

			return statusesLost;
		}

		/// <summary>
		/// Builds the union of every status's NeedsIgnoringAllChanges without duplicates, skipping
		/// statuses whose array is null.
		/// </summary>
		public List<CharacterNeed> GetNeedsIgnoringAllChanges()
		{
			needsIgnoring.Clear();
			for (int i = 0; i < _currentStatuses.Count; i++)
			{
				if (_currentStatuses[i].NeedsIgnoringAllChanges != null)
				{
					for (int j = 0; j < _currentStatuses[i].NeedsIgnoringAllChanges.Length; j++)
					{
						if (!needsIgnoring.Contains(_currentStatuses[i].NeedsIgnoringAllChanges[j]))
						{
							needsIgnoring.Add(_currentStatuses[i].NeedsIgnoringAllChanges[j]);
						}
					}
				}
			}

			return needsIgnoring;
		}

		/// <summary>
		/// Returns the first need whose Need accepts the id through Is, or null. The change and set
		/// methods above treat null as a no-op.
		/// </summary>
		public CharacterNeedParameters GetNeedById(string id)
		{
			for (int i = 0; i < _currentNeeds.Count; i++)
			{
				if (_currentNeeds[i].Need.Is(id))
				{
					return _currentNeeds[i];
				}
			}

			return null;
		}

		/// <summary>
		/// Compares the attribute object with ==, not by id.
		/// </summary>
		public CharacterAttributeValue GetAttributeByObject(CharacterAttribute obj)
		{
			for (int i = 0; i < _currentAttributes.Count; i++)
			{
				if (_currentAttributes[i].Attribute == obj)
				{
					return _currentAttributes[i];
				}
			}

			return null;
		}

		public CharacterAttributeValue GetAttributeById(string id)
		{
			for (int i = 0; i < _currentAttributes.Count; i++)
			{
				if (_currentAttributes[i].Attribute.Is(id))
				{
					return _currentAttributes[i];
				}
			}

			return null;
		}

		public bool HasStatus(string id)
		{
			for (int i = 0; i < _currentStatuses.Count; i++)
			{
				if (_currentStatuses[i].Is(id)) { return true; }
			}

			return false;
		}

		/// <summary>
		/// Builds the union of DisallowedRemedies across all current statuses, without duplicates
		/// and in the order first seen.
		/// </summary>
		public List<IItem> GetDisallowedRemedies()
		{
			dissalowedRemedies.Clear();
			for (int i = 0; i < _currentStatuses.Count; i++)
			{
				for (int j = 0; j < _currentStatuses[i].DisallowedRemedies.Length; j++)
				{
					if (!dissalowedRemedies.Contains(_currentStatuses[i].DisallowedRemedies[j]))
					{
						dissalowedRemedies.Add(_currentStatuses[i].DisallowedRemedies[j]);
					}
				}
			}

			return dissalowedRemedies;
		}

		/// <summary>
		/// Builds the union of each status's RemediesRequiringStatus entries, without duplicates,
		/// in the same way as GetDisallowedRemedies.
		/// </summary>
		public List<IItem> GetStatusesRequiredByRemedy()
		{
			remediesRequiringStatus.Clear();
			for (int i = 0; i < _currentStatuses.Count; i++)
			{
				for (int j = 0; j < _currentStatuses[i].RemediesRequiringStatus.Length; j++)
				{
					if (!remediesRequiringStatus.Contains(_currentStatuses[i].RemediesRequiringStatus[j]))
					{
						remediesRequiringStatus.Add(_currentStatuses[i].RemediesRequiringStatus[j]);
					}
				}
			}

			return remediesRequiringStatus;
		}

		public string GetCharacterRuntimeState()
		{
			string state = string.Empty;

			return state;
		}

		/// <summary>
		/// Builds the union of NeedsIgnoringDailyChanges across statuses. Statuses with a null or
		/// empty array add nothing, and the returned list is never null.
		/// </summary>
		List<CharacterNeed> GetNeedsIgnoringDailyChanges()
		{
			needsIgnoringDailyChanges.Clear();

			for (int i = 0; i < _currentStatuses.Count; i++)
			{
				CharacterStatus status = _currentStatuses[i];
				if ( status.NeedsIgnoringDailyChanges != null && status.NeedsIgnoringDailyChanges.Length > 0)
				{
					for (int j = 0; j < status.NeedsIgnoringDailyChanges.Length; j++)
					{
						if (!needsIgnoringDailyChanges.Contains(status.NeedsIgnoringDailyChanges[j]))
						{
							needsIgnoringDailyChanges.Add(status.NeedsIgnoringDailyChanges[j]);
						}
					}
				}
			}
			return needsIgnoringDailyChanges;
		}
	}
}
