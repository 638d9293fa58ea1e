/*
 * Chooses which child sprites of a character are active, based on the character's statuses,
 * whether it is alive and whether it is drawn on the ship. Parts register themselves through
 * AddBodyPart and are sorted into base parts and per-type lists. A redraw hides everything, picks
 * one base part by status score, then shows the matching parts of each supported type that sit
 * directly under that base. A coroutine that runs for the object's lifetime toggles the blinking
 * type on and off. Redraws happen at Start, whenever Refresh is set, and on
 * UpdateDisplayedCharacter.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace RG.Lanterix.Survival {
    public class CharacterBody : MonoBehaviour {
        [SerializeField] private Character _character;

        /// <summary>
        /// Parts of this type go to _baseBodyParts; at most one of them is active, and parts of
        /// other types are only shown when their transform's direct parent is that active base.
        /// </summary>
        [Tooltip("The base BodyPartType.\nOther Body Part Types should\nbe created as children of the objects\nwith this Body Part Type")]
        [SerializeField] private BodyPartType _baseBodyPartType;

        /// <summary>
        /// Shown and hidden only by the blink cycle and the eyelid restore in UpdateDisplayedBody,
        /// so it is kept out of _supportedBodyPartTypes.
        /// </summary>
        [SerializeField] private BodyPartType _blinkingBodyPartType;

        [Tooltip("Should not contain the base and blinking Body Part Types.")]
        [SerializeField] private BodyPartType[] _supportedBodyPartTypes;


        [Tooltip("If a character has one or more of these statuses, the base body part to be activated has to require at least one of them")]
        [SerializeField] private List<CharacterStatus> _priorityCharacterStatuses = new List<CharacterStatus>();

        /// <summary>
        /// Null while the body is hidden, or when no base part passed the checks in
        /// ActivateBestMatchBaseBodyPart.
        /// </summary>
        private CharacterBodyPart _activeBaseBodyPart;

        /// <summary>
        /// Not reset by HideBody, so a redraw during the eyelids-shown phase shows them again.
        /// </summary>
        private bool _areEyelidsVisible;

        private bool _isBodyVisible;

        private List<CharacterBodyPart> _baseBodyParts = new List<CharacterBodyPart>();

        /// <summary>
        /// Parts other than the base that are currently shown; HideBody deactivates all of them and
        /// clears the list.
        /// </summary>
        private List<CharacterBodyPart> _activeParts = new List<CharacterBodyPart>();

        /// <summary>
        /// Every registered part, base parts included, so SetBodySortingLayer can reach all of
        /// them.
        /// </summary>
        private List<CharacterBodyPart> _bodyPartList = new List<CharacterBodyPart>();
        
        private Dictionary<BodyPartType, List<CharacterBodyPart>> _bodyParts =
            new Dictionary<BodyPartType, List<CharacterBodyPart>>();

        /// <summary>
        /// Together with _layerName, this lets AddBodyPart apply a layer that was set before the
        /// part registered.
        /// </summary>
        [SerializeField] private bool _layerSet;
        [SerializeField] private string _layerName;

        /// <summary>
        /// The blinking interval bounds the time the eyelids stay hidden, and the blink duration
        /// bounds the time they stay shown, both in seconds.
        /// </summary>
        [SerializeField] private float _minBlinkingInterval = 10f;

        [SerializeField] private float _maxBlinkingInterval = 60f;

        [SerializeField] private float _minBlinkDuration = 0.5f;

        [SerializeField] private float _maxBlinkDuration = 1.5f;

        /// <summary>
        /// Starts true, so the first Update redraws once more after Start; setting it again causes
        /// exactly one redraw on the next Update.
        /// </summary>
        public bool Refresh = true;

        private void Start() {
            UpdateDisplayedBody();
            StartCoroutine(Blink());
        }

        private void Update() {
            if (Refresh) {
                Refresh = false;
                UpdateDisplayedBody();
            }
        }

        public void UpdateDisplayedCharacter() {
	        UpdateDisplayedBody();
        }

        /// <summary>
        /// Eyelids are never shown at first; each cycle waits a blink duration, hides them, waits
        /// an interval, then shows them. With durations of 0.5 to 1.5 and intervals of 10 to 60,
        /// each blink lasts 0.5 to 1.5 seconds.
        /// </summary>
        private IEnumerator Blink() {
            // ReSharper disable once InfiniteLoopStatement
            while (true) {
                yield return new WaitForSeconds(Random.Range(_minBlinkDuration, _maxBlinkDuration));
                HideAllBlinkingBodyparts();
                yield return new WaitForSeconds(Random.Range(_minBlinkingInterval, _maxBlinkingInterval));
                ShowBestMatchBlinkingBodypart();
            }
            // ReSharper disable once IteratorNeverReturns
        }

        private void ShowBestMatchBlinkingBodypart() {
            if (_isBodyVisible) {
                _areEyelidsVisible = true;
                ShowBodyParts(_blinkingBodyPartType);
            }
        }

        private void HideAllBlinkingBodyparts() {
            _areEyelidsVisible = false;
            // HideBodyPart removes from _activeParts, so the loop walks backwards.
            for (int i = _activeParts.Count - 1; i >= 0; --i) {
                if (_activeParts[i].BodyPartType == _blinkingBodyPartType) {
                    HideBodyPart(_activeParts[i]);
                }
            }
        }

        /// <summary>
        /// The SpriteRenderer on each handle is read with GetComponent, so every part's object must
        /// have one.
        /// </summary>
        public void SetBodySortingLayer(string layerName) {
            _layerSet = true;
            _layerName = layerName;

            for (int i = 0; i < _bodyPartList.Count; i++) {
                _bodyPartList[i].Handle.GetComponent<SpriteRenderer>().sortingLayerName = _layerName;
            }
        }

        /// <summary>
        /// Base parts are stored apart from the per-type lists, and every part also goes into
        /// _bodyPartList; the same part added twice is stored twice.
        /// </summary>
        public void AddBodyPart(CharacterBodyPart bodyPart) {
            if (_layerSet) {
                bodyPart.Handle.GetComponent<SpriteRenderer>().sortingLayerName = _layerName;
            }

            if (bodyPart.BodyPartType.Equals(_baseBodyPartType)) {
                _baseBodyParts.Add(bodyPart);
            } else {
                if (!_bodyParts.ContainsKey(bodyPart.BodyPartType)) {
                    _bodyParts.Add(bodyPart.BodyPartType, new List<CharacterBodyPart>());
                }

                _bodyParts[bodyPart.BodyPartType].Add(bodyPart);
            }

            _bodyPartList.Add(bodyPart);
        }

        /// <summary>
        /// Steps run in order: hide all, pick the base part, then show the other types, because
        /// ShowBodyParts needs _activeBaseBodyPart to pick children. When the character is not
        /// drawn on the ship, everything stays hidden.
        /// </summary>
        private void UpdateDisplayedBody() {
            HideBody();

            if (_character.RuntimeData.IsDrawnOnShip()) {
                _isBodyVisible = true;
                ActivateBestMatchBaseBodyPart();

                for (int i = 0; i < _supportedBodyPartTypes.Length; i++) {
                    ShowBodyParts(_supportedBodyPartTypes[i]);
                }

                if (_areEyelidsVisible) {
                    ShowBestMatchBlinkingBodypart();
                }
            }
        }

        /// <summary>
        /// The base part is tracked apart from _activeParts, so it is deactivated separately.
        /// </summary>
        private void HideBody() {
            _isBodyVisible = false;
            DeactivateBaseBodyPart();

            for (int i = 0; i < _activeParts.Count; i++) {
                _activeParts[i].Handle.SetActive(false);
            }

            _activeParts.Clear();
        }

        private void DeactivateBaseBodyPart() {
            if (_activeBaseBodyPart != null) {
                _activeBaseBodyPart.Handle.SetActive(false);
                _activeBaseBodyPart = null;
            }
        }

        /// <summary>
        /// A dead character may only use base parts that require a status whose IsDead is set, with
        /// no other checks. A live character's part must pass the priority-status filter and have
        /// all its requirements met. Among the candidates, the highest intersection score wins.
        /// </summary>
        private void ActivateBestMatchBaseBodyPart() {
            for (int i = 0; i < _baseBodyParts.Count; i++) {
                if (!_character.RuntimeData.IsAlive()) {
                    for (int j = 0; j < _baseBodyParts[i].RequiredStatuses.Length; j++) {
                        if (_baseBodyParts[i].RequiredStatuses[j].IsDead) {
                            UpdateActiveBaseBodyPartIfBetterMatchThanCurrent(i);
                        }
                    }
                } else if (IsBaseBodyPartAllowedByPriorityStatuses(i) && IsBaseBodyPartRequirementListMet(i)) {
                    UpdateActiveBaseBodyPartIfBetterMatchThanCurrent(i);
                }
            }

            if (_activeBaseBodyPart != null) {
                _activeBaseBodyPart.Handle.SetActive(true);
            }
        }

        private bool IsBaseBodyPartRequirementListMet(int baseBodyPartIndex) {
            return !_baseBodyParts[baseBodyPartIndex].RequiresStatusNotInList(_character.RuntimeData.CurrentStatuses);
        }

        /// <summary>
        /// Example: the part has priority modifier 5 and one required status in the priority list.
        /// Its score is then 105 against 5, so it is allowed. A part with no priority statuses
        /// scores 5 against 5 and is rejected.
        /// </summary>
        private bool IsBaseBodyPartAllowedByPriorityStatuses(int baseBodyPartIndex) {
            // The count for no statuses is the part's priority modifier alone.
            return !CharacterHasPriorityStatus() ||
                   _baseBodyParts[baseBodyPartIndex].GetIntersectionCount(_priorityCharacterStatuses) >
                   _baseBodyParts[baseBodyPartIndex].GetIntersectionCount(new List<CharacterStatus>());
        }

        /// <summary>
        /// The comparison is strict, so on equal scores the earlier part in _baseBodyParts keeps
        /// the slot.
        /// </summary>
        private void UpdateActiveBaseBodyPartIfBetterMatchThanCurrent(int baseBodyPartIndex) {
            if (_activeBaseBodyPart == null || _activeBaseBodyPart.GetIntersectionCount(_character.RuntimeData.CurrentStatuses) <
                _baseBodyParts[baseBodyPartIndex].GetIntersectionCount(_character.RuntimeData.CurrentStatuses)) {
                _activeBaseBodyPart = _baseBodyParts[baseBodyPartIndex];
            }
        }

        private bool CharacterHasPriorityStatus() {
            for (int i = 0; i < _priorityCharacterStatuses.Count; i++) {
                if (_character.RuntimeData.HasStatus(_priorityCharacterStatuses[i].Id)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Candidates must be direct children of the active base part and have all their status
        /// requirements met. Types that allow several active parts show every candidate. Other
        /// types show only the highest-scoring one, and the earlier part wins a tie.
        /// </summary>
        private void ShowBodyParts(BodyPartType type) {
            CharacterBodyPart best = null;
            bool anyMatch = false;

            if (_bodyParts.ContainsKey(type)) {
                for (int i = 0; i < _bodyParts[type].Count; i++) {
                    // With no matching base part, no part of the type is shown.
                    if (_activeBaseBodyPart != null &&
                        _bodyParts[type][i].Handle.transform.parent == _activeBaseBodyPart.Handle.transform &&
                        !_bodyParts[type][i].RequiresStatusNotInList(_character.RuntimeData.CurrentStatuses)) {
                        anyMatch = true;

                        if (type.MultipleActiveAllowed) {
                            ShowBodyPart(_bodyParts[type][i]);
                        } else {
                            if (best == null ||
                                best.GetIntersectionCount(_character.RuntimeData.CurrentStatuses) <
                                _bodyParts[type][i].GetIntersectionCount(_character.RuntimeData.CurrentStatuses)) {
                                best = _bodyParts[type][i];
                            }
                        }
                    }
                }

                // The error is only logged when the type has registered parts; a type with none at
                // all is skipped silently.
                if (type.IsMandatory && !anyMatch) {
                    Debug.LogErrorFormat("No matching parts of mandatory bodypart type {0} found in {1}!", type,
                        gameObject.name);
                }

                if (best != null) {
                    ShowBodyPart(best);
                }
            }
        }

        private void ShowBodyPart(CharacterBodyPart bodyPart) {
            if (bodyPart != null) {
                bodyPart.Handle.SetActive(true);
                _activeParts.Add(bodyPart);
            }
        }

        private void HideBodyPart(CharacterBodyPart bodyPart) {
            if (bodyPart != null) {
                bodyPart.Handle.SetActive(false);
                _activeParts.Remove(bodyPart);
            }
        }
    }
}
