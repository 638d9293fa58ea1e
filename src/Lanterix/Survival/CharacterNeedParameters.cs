/*
 * Holds one character's settings and live state for a single need: a value kept within 0..1, a
 * five-step status (MIN, LOW, NORMAL, HIGH, MAX), and the CharacterStatus assets tied to four of
 * those steps. Assigning Value clamps the number and then runs a fixed sequence of threshold
 * checks chosen by the previous step. Separate rise and fall thresholds give hysteresis, so the
 * step cannot be recomputed from the value alone and is stored alongside it. Instances default to
 * immutable, so code obtains a copy from GetMutableCopy before writing, and every gated setter
 * throws AccessViolationException otherwise. The lookup methods map a step to its configured
 * status, and AllowStatusRemoval compares an earlier step with the current one.
 */
using RG.Core;
using RG.Core.Base;
using RG.Lanterix.Common;
using RG.Lanterix.Survival;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    [System.Serializable]
    public class CharacterNeedParameters
    {
        //Asset-driven properties:
        //These properties should be set via the Unity Editor
        //To modify them, create a mutable copy
        [SerializeField]
        [Tooltip("This field decides whether the parameters can be changed in code (in runtime).\n" +
            "If you don't know what to set it to, set it to false.")]
        private bool _isMutable;

        [Tooltip("The need for which these parameters are defined.")]
        [SerializeField]
        private CharacterNeed _need;

        /// <summary>
        /// Nothing in this class applies this amount to Value; it is only stored, copied and
        /// exposed.
        /// </summary>
        [Tooltip("The amount by which the value of the need changes each day by default.\n" +
            "This may be positive, negative or zero.")]
        [Range(-1.0f, 1.0f)]
        [SerializeField]
        private float _dailyValueChange;

        /// <summary>
        /// Defaults to NORMAL to match the default value 0.5, which lies between the default low
        /// (0.25) and high (0.75) thresholds.
        /// </summary>
        [Tooltip("This field holds info about the status of the need." +
            "The status represents whether the value is min, low, normal, high or max." +
            "Because of the assymetry of the thresholds for entering various states," +
            "this value needs to be stored." +
            "When setting up the character, make sure that the status you set" +
            "matches the value and status thresholds you set for the need.")]
        [SerializeField]
        private ECharacterNeedStatus _needStatus = ECharacterNeedStatus.NORMAL;

        /// <summary>
        /// The Range attribute only limits the inspector; at runtime the Value setter keeps the
        /// number within 0..1.
        /// </summary>
        [Tooltip("The value of the need.")]
        [Range(0.0f, 1.0f)]
        [SerializeField]
        private float _value = 0.5f;

        /// <summary>
        /// Serves two roles: the upper bound of CheckFallToLowStatus and the exclusive lower bound
        /// of CheckFallToNormalStatus.
        /// </summary>
        [Tooltip("If the value of the need falls below this threshold, the character will enter an appropriate low status.")]
        [Range(0.0f, 1.0f)]
        [SerializeField]
        private float _lowValueThreshold = 0.25f;

        /// <summary>
        /// Serves two roles: the lower bound of CheckRiseToHighStatus and the exclusive upper bound
        /// of CheckRiseToNormalStatus.
        /// </summary>
        [Tooltip("If the value of the need rises above this threshold, the character will enter an appropriate high status.")]
        [Range(0.0f, 1.0f)]
        [SerializeField]
        private float _highValueThreshold = 0.75f;


        /// <summary>
        /// Leaving LOW needs at least this value. With the defaults, a LOW need set to 0.4 stays
        /// LOW even though 0.4 is above the 0.25 low threshold. It is also the upper bound of
        /// CheckRiseToLowStatus.
        /// </summary>
        [Tooltip("If the value of the need rises above this threshold, the character will lose its low value status.")]
        [Range(0.0f, 1.0f)]
        [SerializeField]
        private float _riseToNormalValueThreshold = 0.5f;

        /// <summary>
        /// Only consulted when leaving MIN: a MIN need rises to LOW only once the value is at least
        /// this.
        /// </summary>
        [Tooltip("If the value of the need rises above this threshold, the character will lose its min value status.")]
        [Range(0.0f, 1.0f)]
        [SerializeField]
        private float _riseToLowValueThreshold = 0.25f;

        /// <summary>
        /// Leaving HIGH downward needs the value at or below this. With the defaults, a HIGH need
        /// set to 0.6 stays HIGH.
        /// </summary>
        [Tooltip("If the value of the need falls below this threshold, the character will lose its max value status.")]
        [Range(0.0f, 1.0f)]
        [SerializeField]
        private float _fallToNormalValueThreshold = 0.5f;

        /// <summary>
        /// Only consulted when leaving MAX: with the defaults, a MAX need set to 0.9 matches no
        /// check and stays MAX until the value is at most 0.75.
        /// </summary>
        [Tooltip("If the value of the need falls below this threshold, the character will lose its max value status.")]
        [Range(0.0f, 1.0f)]
        [SerializeField]
        private float _fallToHighValueThreshold = 0.75f;


        /// <summary>
        /// When set, the setter runs no checks at all once the step is MIN, so MIN persists
        /// whatever value is assigned; only SetNeedStatus can move it.
        /// </summary>
        [Tooltip("If set to true, the rising need value thresholds" +
            "won't be checked")]
        [SerializeField]
        private bool _minValueStatusIrreversible;

        [Tooltip("If set to true, the falling need value thresholds" +
            "won't be checked")]
        [SerializeField]
        private bool _maxValueStatusIrreversible;

        /// <summary>
        /// The four step statuses are read back by GetCharacterStatusForNeedStatus; NORMAL has no
        /// slot, so that step always maps to null.
        /// </summary>
        [Tooltip("The status the character will enter when the need value reaches max. Can be null.")]
        [SerializeField]
        private CharacterStatus _maxValueStatus;

        [Tooltip("The status the character will enter when the need value reaches high threshold. Can be null.")]
        [SerializeField]
        private CharacterStatus _highValueStatus;

        [Tooltip("The status the character will enter when the need value reaches low threshold. Can be null.")]
        [SerializeField]
        private CharacterStatus _lowValueStatus;

        [Tooltip("The status the character will enter when the need value reaches min. Can be null.")]
        [SerializeField]
        private CharacterStatus _minValueStatus;

        /// <summary>
        /// Read by AllowStatusRemoval, which returns false when the step has just changed into MIN
        /// and this is set.
        /// </summary>
        [SerializeField]
        private bool _keepPrevStatusOnEnterMin;

        [SerializeField]
        private bool _keepPrevStatusOnEnterMax;

        private const string IMMUTABILITY_VIOLATION_ERROR_TEXT = "Attempting to change an immutable instance of CharacterNeedParameters.";
        /// <summary>
        /// Members are ordered from the lowest value band to the highest.
        /// </summary>
        public enum ECharacterNeedStatus
        {
            MIN = 0,
            LOW = 1,
            NORMAL = 2,
            HIGH = 3,
            MAX = 4
        }

        #region Asset Properties
        public CharacterNeed Need { get { return _need; } }
        #endregion

        #region Mutable Properties
        /// <summary>
        /// The getter returns the stored number. The setter clamps the value, then runs the checks
        /// for the previous step in a fixed order. Each check only overwrites the step when its
        /// band matches, so a later check wins if misconfigured thresholds make bands overlap. When
        /// no band matches, the step is left as it was.
        /// </summary>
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
                    // Captured before any check runs, because the checks rewrite _needStatus.
                    // Since the five branches below test this snapshot rather than the field,
                    // exactly one branch runs.
                    ECharacterNeedStatus prev = _needStatus;
                    _value = value;
                    // Values below 0, or within float tolerance of 0, snap to exactly 0. For
                    // example, -0.2 becomes 0, which CheckFallToMinStatus then sees and
                    // CheckFallToLowStatus's > 0 test excludes.
                    if (_value < 0.0f || Mathf.Approximately(_value, 0.0f))
                    {
                        _value = 0.0f;
                    }

                    // Values above 1, or within tolerance of 1, snap to exactly 1. For example,
                    // 1.3 becomes 1, which CheckRiseToMaxStatus matches and
                    // CheckRiseToHighStatus's < 1 test excludes.
                    if (_value > 1.0f || Mathf.Approximately(_value, 1.0f))
                    {
                        _value = 1.0f;
                    }

                    // Defaults traced: 0.7 becomes HIGH, 0.4 NORMAL, 0.1 LOW and 0 MIN, while 0.9
                    // stays MAX.
                    if (prev == ECharacterNeedStatus.MAX && !_maxValueStatusIrreversible)
                    {
                        CheckFallToHighStatus();
                        CheckFallToNormalStatus();
                        CheckFallToLowStatus();
                        CheckFallToMinStatus();
                    }
                    // Defaults traced: 1.0 becomes MAX, 0.6 stays HIGH, 0.4 becomes NORMAL and 0
                    // MIN.
                    if (prev == ECharacterNeedStatus.HIGH)
                    {
                        CheckRiseToMaxStatus();
                        CheckFallToNormalStatus();
                        CheckFallToLowStatus();
                        CheckFallToMinStatus();
                    }
                    // Defaults traced: 0.8 becomes HIGH. 1.0 becomes MAX because the following
                    // high check excludes exactly 1. 0.2 becomes LOW.
                    if (prev == ECharacterNeedStatus.NORMAL)
                    {
                        CheckRiseToMaxStatus();
                        CheckRiseToHighStatus();
                        CheckFallToLowStatus();
                        CheckFallToMinStatus();
                    }
                    // Defaults traced: 0.4 stays LOW, 0.6 becomes NORMAL, 0.8 HIGH and 0 MIN.
                    if (prev == ECharacterNeedStatus.LOW)
                    {
                        CheckRiseToMaxStatus();
                        CheckRiseToHighStatus();
                        CheckRiseToNormalStatus();
                        CheckFallToMinStatus();
                    }
                    if (prev == ECharacterNeedStatus.MIN && !_minValueStatusIrreversible)
                    {
                        CheckRiseToMaxStatus();
                        CheckRiseToHighStatus();
                        CheckRiseToNormalStatus();
                        CheckRiseToLowStatus();
                    }
                }
                else
                {
                    // Thrown before anything is written, so both value and step stay unchanged.
                    throw new AccessViolationException(IMMUTABILITY_VIOLATION_ERROR_TEXT);
                }

            }
        }
        /// <summary>
        /// Changing this or any other threshold does not re-evaluate the stored step. The new
        /// threshold takes effect the next time Value is assigned.
        /// </summary>
        public float LowValueThreshold
        {
            get
            {
                return _lowValueThreshold;
            }
            set
            {
                if (_isMutable)
                {
                    _lowValueThreshold = value;
                }
                else
                {
                    throw new AccessViolationException(IMMUTABILITY_VIOLATION_ERROR_TEXT);
                }

            }
        }

        public float HighValueThreshold
        {
            get
            {
                return _highValueThreshold;
            }
            set
            {
                if (_isMutable)
                {
                    _highValueThreshold = value;
                }
                else
                {
                    throw new AccessViolationException(IMMUTABILITY_VIOLATION_ERROR_TEXT);
                }

            }
        }

        public float FallToNormalValueThreshold
        {
            get
            {
                return _fallToNormalValueThreshold;
            }
            set
            {
                if (_isMutable)
                {
                    _fallToNormalValueThreshold = value;
                }
                else
                {
                    throw new AccessViolationException(IMMUTABILITY_VIOLATION_ERROR_TEXT);
                }

            }
        }

        public float FallToHighValueThreshold
        {
            get
            {
                return _fallToHighValueThreshold;
            }
            set
            {
                if (_isMutable)
                {
                    _fallToHighValueThreshold = value;
                }
                else
                {
                    throw new AccessViolationException(IMMUTABILITY_VIOLATION_ERROR_TEXT);
                }
            }

        }

        public float RiseToNormalValueThreshold
        {
            get
            {
                return _riseToNormalValueThreshold;
            }
            set
            {
                if (_isMutable)
                {
                    _riseToNormalValueThreshold = value;
                }
                else
                {
                    throw new AccessViolationException(IMMUTABILITY_VIOLATION_ERROR_TEXT);
                }
            }

        }

        public float RiseToLowValueThreshold
        {
            get
            {
                return _riseToLowValueThreshold;
            }
            set
            {
                if (_isMutable)
                {
                    _riseToLowValueThreshold = value;
                }
                else
                {
                    throw new AccessViolationException(IMMUTABILITY_VIOLATION_ERROR_TEXT);
                }
            }

        }

        public float DailyValueChange
        {
            get
            {
                return _dailyValueChange;
            }
            set
            {
                if (_isMutable)
                {
                    _dailyValueChange = value;
                }
                else
                {
                    throw new AccessViolationException(IMMUTABILITY_VIOLATION_ERROR_TEXT);
                }
            }

        }

        public CharacterStatus MaxValueStatus
        {
            get
            {
                return _maxValueStatus;
            }
            set
            {
                if (_isMutable)
                {
                    _maxValueStatus = value;
                }
                else
                {
                    throw new AccessViolationException(IMMUTABILITY_VIOLATION_ERROR_TEXT);
                }

            }
        }

        public CharacterStatus HighValueStatus
        {
            get
            {
                return _highValueStatus;
            }
            set
            {
                if (_isMutable)
                {
                    _highValueStatus = value;
                }
                else
                {
                    throw new AccessViolationException(IMMUTABILITY_VIOLATION_ERROR_TEXT);
                }

            }
        }

        public CharacterStatus LowValueStatus
        {
            get
            {
                return _lowValueStatus;
            }
            set
            {
                if (_isMutable)
                {
                    _lowValueStatus = value;
                }
                else
                {
                    throw new AccessViolationException(IMMUTABILITY_VIOLATION_ERROR_TEXT);
                }

            }
        }

        public CharacterStatus MinValueStatus
        {
            get
            {
                return _minValueStatus;
            }
            set
            {
                if (_isMutable)
                {
                    _minValueStatus = value;
                }
                else
                {
                    throw new AccessViolationException(IMMUTABILITY_VIOLATION_ERROR_TEXT);
                }

            }
        }

        /// <summary>
        /// There is no setter, so a mutable copy keeps whatever the asset chose for this flag and
        /// its MAX counterpart.
        /// </summary>
        public bool KeepPrevStatusOnEnterMin
        {
            get { return _keepPrevStatusOnEnterMin; }
        }

        public bool KeepPrevStatusOnEnterMax
        {
            get { return _keepPrevStatusOnEnterMax; }
        }

        /// <summary>
        /// Unlike the other setters, this one ignores _isMutable. GetMutableCopy does not carry
        /// this value over, so a copy starts with null.
        /// </summary>
        public CharacterStatus CachedStatus
        {
            get
            {
                return _cachedStatus;
            }

            set
            {
                _cachedStatus = value;
            }
        }
        #endregion

        private CharacterStatus _cachedStatus;

        /// <summary>
        /// Writes the step directly, without a mutability check and without comparing it to Value.
        /// The next Value assignment picks its branch from the step written here.
        /// </summary>
        public void SetNeedStatus(ECharacterNeedStatus status)
        {
            _needStatus = status;
        }

        public ECharacterNeedStatus GetNeedStatus()
        {
            return _needStatus;
        }

        /// <summary>
        /// Builds a new list on each call, holding the steps whose configured status blocks
        /// returning from an expedition, in MAX, HIGH, LOW, MIN order. NORMAL never appears, and
        /// the list is empty when no slot qualifies.
        /// </summary>
        public List<ECharacterNeedStatus> GetCharacterNeedStatusesPreventingReturningFromExpedition()
        {
            List<ECharacterNeedStatus> statuses = new List<ECharacterNeedStatus>();

            if (MaxValueStatus != null && MaxValueStatus.PreventsReturnFromExpedition)
            {
                statuses.Add(ECharacterNeedStatus.MAX);
            }
            if (HighValueStatus != null && HighValueStatus.PreventsReturnFromExpedition)
            {
                statuses.Add(ECharacterNeedStatus.HIGH);
            }
            if (LowValueStatus != null && LowValueStatus.PreventsReturnFromExpedition)
            {
                statuses.Add(ECharacterNeedStatus.LOW);
            }
            if (MinValueStatus != null && MinValueStatus.PreventsReturnFromExpedition)
            {
                statuses.Add(ECharacterNeedStatus.MIN);
            }

            return statuses;
        }

        /// <summary>
        /// Gives null while the step is NORMAL or when the slot for the current step is unset.
        /// </summary>
        public CharacterStatus GetCurrentCharacterStatusForNeedStatus()
        {
            return GetCharacterStatusForNeedStatus(_needStatus);
        }

        public CharacterStatus GetCharacterStatusForNeedStatus(ECharacterNeedStatus needStatus)
        {
            switch (needStatus)
            {
                case ECharacterNeedStatus.HIGH:
                    return HighValueStatus;
                case ECharacterNeedStatus.MAX:
                    return MaxValueStatus;
                case ECharacterNeedStatus.LOW:
                    return LowValueStatus;
                case ECharacterNeedStatus.MIN:
                    return MinValueStatus;
                // NORMAL lands here, so it never has an associated status.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns a new instance with _isMutable forced to true and every serialized field copied.
        /// The need and status fields are references, so the copy points at the same assets rather
        /// than clones of them.
        /// </summary>
        public CharacterNeedParameters GetMutableCopy()
        {
            CharacterNeedParameters mutableCopy = new CharacterNeedParameters()
            {
                _isMutable = true,
                _value = _value,
                _dailyValueChange = _dailyValueChange,
                _fallToNormalValueThreshold = _fallToNormalValueThreshold,
                _fallToHighValueThreshold = _fallToHighValueThreshold,
                _highValueStatus = _highValueStatus,
                _highValueThreshold = _highValueThreshold,
                _lowValueStatus = _lowValueStatus,
                _lowValueThreshold = _lowValueThreshold,
                _maxValueStatus = _maxValueStatus,
                _minValueStatus = _minValueStatus,
                _need = _need,
                _riseToNormalValueThreshold = _riseToNormalValueThreshold,
                _riseToLowValueThreshold = _riseToLowValueThreshold,
                _needStatus = _needStatus,
                _minValueStatusIrreversible = _minValueStatusIrreversible,
                _maxValueStatusIrreversible = _maxValueStatusIrreversible,
                _keepPrevStatusOnEnterMin = _keepPrevStatusOnEnterMin,
                _keepPrevStatusOnEnterMax = _keepPrevStatusOnEnterMax,              
            };
            return mutableCopy;
        }

        /// <summary>
        /// Uses a tolerance test rather than equality, which matches the setter's snap of near-1
        /// values to exactly 1.
        /// </summary>
        private void CheckRiseToMaxStatus()
        {
            if (Mathf.Approximately(_value, 1.0f))
            {
                _needStatus = ECharacterNeedStatus.MAX;
            }
        }

        private void CheckFallToMinStatus()
        {
            if (Mathf.Approximately(_value, 0.0f))
            {
                _needStatus = ECharacterNeedStatus.MIN;
            }
        }

        /// <summary>
        /// Matches the band above FallToNormal up to and including FallToHigh; with the defaults,
        /// 0.5 &lt; value ≤ 0.75. It is only run when leaving MAX.
        /// </summary>
        private void CheckFallToHighStatus()
        {
            if (_value <= FallToHighValueThreshold && _value > FallToNormalValueThreshold)
            {
                _needStatus = ECharacterNeedStatus.HIGH;
            }
        }

        /// <summary>
        /// Matches from HighValueThreshold up to, but excluding, 1; with the defaults, 0.75 ≤ value
        /// &lt; 1. Excluding 1 keeps a MAX step set earlier in the same pass from being replaced.
        /// </summary>
        private void CheckRiseToHighStatus()
        {
            if (_value >= HighValueThreshold && _value < 1.0f)
            {
                _needStatus = ECharacterNeedStatus.HIGH;
            }
        }

        /// <summary>
        /// Matches the band above LowValueThreshold up to and including FallToNormal; with the
        /// defaults, 0.25 &lt; value ≤ 0.5.
        /// </summary>
        private void CheckFallToNormalStatus()
        {
            if (_value <= FallToNormalValueThreshold && _value > LowValueThreshold)
            {
                _needStatus = ECharacterNeedStatus.NORMAL;
            }
        }

        /// <summary>
        /// Matches from RiseToNormal up to, but excluding, HighValueThreshold; with the defaults,
        /// 0.5 ≤ value &lt; 0.75.
        /// </summary>
        private void CheckRiseToNormalStatus()
        {
            if (_value >= RiseToNormalValueThreshold && _value < HighValueThreshold)
            {
                _needStatus = ECharacterNeedStatus.NORMAL;
            }
        }

        /// <summary>
        /// Matches above 0 up to and including LowValueThreshold. Excluding 0 leaves an exact zero
        /// to CheckFallToMinStatus.
        /// </summary>
        private void CheckFallToLowStatus()
        {
            if (_value <= LowValueThreshold && _value > 0.0f)
            {
                _needStatus = ECharacterNeedStatus.LOW;
            }
        }

        /// <summary>
        /// Matches from RiseToLow up to, but excluding, RiseToNormal; with the defaults, 0.25 ≤
        /// value &lt; 0.5. It is only run when leaving MIN.
        /// </summary>
        private void CheckRiseToLowStatus()
        {
            if (_value >= RiseToLowValueThreshold && _value < RiseToNormalValueThreshold)
            {
                _needStatus = ECharacterNeedStatus.LOW;
            }
        }

        /// <summary>
        /// Returns false only when the step differs from prevNeedStatus, is now MIN or MAX, and the
        /// matching keep flag is set. An unchanged step, or a move into LOW, NORMAL or HIGH,
        /// returns true. For example, a move from LOW to MIN with keep-on-min set gives false.
        /// </summary>
        public bool AllowStatusRemoval(ECharacterNeedStatus prevNeedStatus)
        {
            if (prevNeedStatus != _needStatus)
            {
                if (_needStatus == ECharacterNeedStatus.MIN && _keepPrevStatusOnEnterMin)
                {
                    return false;
                }
                if (_needStatus == ECharacterNeedStatus.MAX && _keepPrevStatusOnEnterMax)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
