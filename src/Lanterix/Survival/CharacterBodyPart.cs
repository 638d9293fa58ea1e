/*
 * Holds one sprite part's data: its type, the statuses it requires, and the runtime object and
 * name that are filled in when it registers. The part matches a status list when every required
 * status is present and every alternatives group has at least one entry present. Its score counts
 * those hits and adds a fixed modifier, so the body can rank parts against each other.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Survival {
    [System.Serializable]
    public class CharacterBodyPart {
        [SerializeField] private BodyPartType _bodyPartType;
        public BodyPartType BodyPartType => _bodyPartType;

        [Tooltip("The statuses the character\nneeds to have in order to\nbe able to display this bodypart.")]
        [SerializeField] private CharacterStatus[] _requiredStatuses;
        public CharacterStatus[] RequiredStatuses => _requiredStatuses;

        /// <summary>
        /// Each entry is one group; the part needs at least one status out of every group.
        /// </summary>
        [SerializeField] private List<StatusAlternatives> _requiredStatusAlternatives = new List<StatusAlternatives>();

        /// <summary>
        /// The group check is computed on the first call and cached from then on, so changes to
        /// _requiredStatusAlternatives after that call are not seen.
        /// </summary>
        private bool _isValidityCached;

        private bool _isValidCache;

        /// <summary>
        /// Added to the score unscaled; it ranks parts with equal match counts or, with large
        /// values, overrides matches.
        /// </summary>
        [SerializeField] private int _priorityModifier;

        private GameObject _handle;
        public GameObject Handle {
            get => _handle;
            set => _handle = value;
        }

        private string _bodyPartName = string.Empty;
        public string BodyPartName { get => _bodyPartName; set => _bodyPartName = value; }

        /// <summary>
        /// Returns true as soon as a required status is missing, or a group has no entry in the
        /// list. With no required statuses and no valid groups, it returns false for any list,
        /// including an empty one.
        /// </summary>
        public bool RequiresStatusNotInList(List<CharacterStatus> statuses) {
            for (int i = 0; i < _requiredStatuses.Length; i++) {
                if (!statuses.Contains(_requiredStatuses[i])) {
                    return true;
                }
            }

            if (IsRequiredStatusAlternativesValid()) {
                for (int i = 0; i < _requiredStatusAlternatives.Count; i++) {
                    bool found = false;
                    for (int j = 0; j < _requiredStatusAlternatives[i].Alternatives.Count; j++) {
                        if (statuses.Contains(_requiredStatusAlternatives[i].Alternatives[j])) {
                            found = true;
                        }
                    }

                    if (!found) {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The groups only count when the list is non-empty and no group has a null Alternatives
        /// list; otherwise all groups are ignored.
        /// </summary>
        private bool IsRequiredStatusAlternativesValid() {
            if (_isValidityCached) {
                return _isValidCache;
            }

            _isValidityCached = true;
            _isValidCache = true;
            if (_requiredStatusAlternatives == null || _requiredStatusAlternatives.Count == 0) {
                _isValidCache = false;
                return false;
            }

            for (int i = 0; i < _requiredStatusAlternatives.Count; i++) {
                if (_requiredStatusAlternatives[i].Alternatives == null) {
                    _isValidCache = false;
                    return false;
                }
            }

            return true;
        }

        private const int STATUS_INTERSECTION_MULTIPLIER = 100;
        /// <summary>
        /// Each present required status and each satisfied group adds 100. Example: two required
        /// statuses, one present, plus one satisfied group, with modifier 7, gives 2 * 100 + 7 =
        /// 207.
        /// </summary>
        public int GetIntersectionCount(List<CharacterStatus> statuses) {
            int numberOfMatches = 0;
            for (int i = 0; i < _requiredStatuses.Length; i++) {
                if (statuses.Contains(RequiredStatuses[i])) {
                    numberOfMatches++;
                }
            }

            if (IsRequiredStatusAlternativesValid()) {
                for (int i = 0; i < _requiredStatusAlternatives.Count; i++) {
                    bool found = false;
                    for (int j = 0; j < _requiredStatusAlternatives[i].Alternatives.Count; j++) {
                        if (statuses.Contains(_requiredStatusAlternatives[i].Alternatives[j])) {
                            found = true;
                        }
                    }

                    if (found) {
                        numberOfMatches++;
                    }
                }
            }

            return (numberOfMatches * STATUS_INTERSECTION_MULTIPLIER) + _priorityModifier;
        }
    }
}
