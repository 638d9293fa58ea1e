/*
 * An expedition event that spans two Run calls. The first call executes the start node. The second
 * call evaluates the character's return and executes the end node, after which the phase drops
 * back to READY. A zero-length expedition does both in the first call. An internal BEGIN/END
 * status tracks which half comes next, while CurrentPhase is moved to PREPARE and then REPORT
 * around the return nodes. Status, length, phase and the two outcome flags are saved as JSON.
 */
using RG.Core.Base;
using UnityEngine;
using NodeEditorFramework;
using RG.Lanterix.Survival;

namespace RG.Lanterix.EventEditor
{
    [NodeCanvasType("Event Editor/Expedition Event", "Create new Expedition Event",
        "New Expedition Event", "Create new Expedition Event")]
    [CreateAssetMenu(menuName = "60 Lanterix!/Event Editor/New Expedition Event")]
    public class ExpeditionEvent : LanterixEvent
    {
        #region CONSTANTS

        /// <summary>
        /// Fallback bounds used when the day variables are not assigned: 1 for the minimum and 3
        /// for the maximum.
        /// </summary>
        private const int MINIMUM_EXPEDITION_LENGHT_ON_MISSING_ENTRY = 1;

        private const int MAXIMUM_EXPEDITION_LENGHT_ON_MISSING_ENTRY = 3;

        #endregion

        #region SERIALIZED_FIELDS

        [SerializeField, Header("Expedition")]
        [Tooltip("Minimum amount of days character will spend on this expedition.")]
        private GlobalIntVariable _minimumDaysAway;
        
        [SerializeField]
        [Tooltip("Maximum amount of days character will spend on this expedition.")]
        private GlobalIntVariable _maximumDaysAway;

        #endregion

        #region PRIVATE_FIELDS

        private EExpeditionStatus _expeditionStatus = EExpeditionStatus.BEGIN;

        private int _expeditionLength;

        private bool _returnEvaluated;

        
        
        [SerializeField]
        private bool _wasEventExecuted;

        [SerializeField]
        private bool _wasEventSuccessful = true;
        
        private bool _characterReturned;

        #endregion

        #region PROPERTIES

        public int MinimumDaysAway
        {
            get
            {
                if (_minimumDaysAway == null)
                {
                    Debug.LogWarningFormat("Variable Minimum Days Away not set in event {0}. Falling back to {1}",
                        name, MINIMUM_EXPEDITION_LENGHT_ON_MISSING_ENTRY);
                    return MINIMUM_EXPEDITION_LENGHT_ON_MISSING_ENTRY;
                }

                // Negative configured values are clamped to 0; for example, -2 reads as 0.
                if (_minimumDaysAway.Value < 0) return 0;

                return _minimumDaysAway.Value;
            }
        }

        public int MaximumDaysAway
        {
            get
            {
                if (_maximumDaysAway == null)
                {
                    Debug.LogWarningFormat("Variable Maximum Days Away not set in event {0}. Falling back to {1}",
                        name, MAXIMUM_EXPEDITION_LENGHT_ON_MISSING_ENTRY);
                    return MAXIMUM_EXPEDITION_LENGHT_ON_MISSING_ENTRY;
                }

                if (_maximumDaysAway.Value < 0) return 0;

                return _maximumDaysAway.Value;
            }
        }

        public int ExpeditionLength
        {
            get { return _expeditionLength; }
            set
            {
                // A negative length is stored as 0, which makes the next start end the expedition
                // within that same run.
                if (value < 0)
                {
                    _expeditionLength = 0;
                }
                else
                {
                    _expeditionLength = value;
                }
            }
        }

        public bool CharacterReturned
        {
            get { return _characterReturned; }
            set { _characterReturned = value; }
        }

        public bool ReturnEvaluated
        {
            get { return _returnEvaluated; }
            set { _returnEvaluated = value; }
        }
        
        public bool WasEventExecuted
        {
            get => _wasEventExecuted;
        }

        public bool WasEventSuccessful
        {
            get => _wasEventSuccessful;
            set => _wasEventSuccessful = value;
        }
        #endregion

        #region PUBLIC_METHODS
        
        /// <summary>
        /// Starting in REPORT means the start node runs with REPORT as the current phase.
        /// </summary>
        protected override void SetInitialPhase()
        {
            CurrentPhase = ELanterixEventPhase.REPORT;
        }

        /// <summary>
        /// With a nonzero length, the first run leaves the phase at REPORT and only flips the
        /// status to END. The next Run therefore skips the begin steps and executes EndExpedition,
        /// and status END then sends the phase to READY. Example with length 2: run 1 executes the
        /// start node and sets status END; run 2 evaluates the return, runs the end node and sets
        /// READY. With length 0, READY follows run 1 directly. FINISHED is never reached here.
        /// </summary>
        protected override void UpdateCurrentPhase()
        {
            if (_expeditionStatus == EExpeditionStatus.END || _expeditionLength == 0)
            {
                CurrentPhase = ELanterixEventPhase.READY;
            }
            else if (_expeditionStatus == EExpeditionStatus.BEGIN)
            {
                _expeditionStatus = EExpeditionStatus.END;
                
            }
        }
        
        /// <summary>
        /// Called only when Run finds the phase READY. It clears the return result so that an
        /// earlier evaluation does not carry into a new expedition.
        /// </summary>
        protected override void BeginEvent()
        {
            base.BeginEvent();
            _expeditionStatus = EExpeditionStatus.BEGIN;
            _returnEvaluated = false;
        }

        protected override void Execute()
        {
            // Set before the switch, so it is true after any run, whichever half executes.
            _wasEventExecuted = true;
            switch (_expeditionStatus)
            {
                case EExpeditionStatus.BEGIN:
                    ExecuteNode("EE_OnExpeditionStartNode");
                    if (_expeditionLength == 0)
                    {
                        EndExpedition();
                    }
                    break;
                case EExpeditionStatus.END:
                    EndExpedition();
                    break;
            }
        }

        /// <summary>
        /// The phase is PREPARE while the return-evaluation node runs and REPORT while the end node
        /// runs, so nodes that read CurrentPhase see those values. WasEventSuccessful copies
        /// ReturnEvaluated. BeginEvent set that to false, so success is true only if
        /// ReturnEvaluated was set to true after BeginEvent.
        /// </summary>
        private void EndExpedition()
        {
            CurrentPhase = ELanterixEventPhase.PREPARE;
            ExecuteNode("EE_OnEvaluateCharacterReturnNode");
            _wasEventSuccessful = _returnEvaluated;

            if (_returnEvaluated)
            {
                Debug.Log("Evaluated Return From Expedition");
            }
            else
            {
                Debug.Log("Not Evaluated Return From Expedition");
            }

            CurrentPhase = ELanterixEventPhase.REPORT;
            ExecuteNode("EE_OnExpeditionEndNode");
        }
        
        protected override void InfoGUI()
        {
        }
        
        /// <summary>
        /// Only status, length, phase and the two outcome flags are saved. ReturnEvaluated and
        /// CharacterReturned are not part of the saved state.
        /// </summary>
        public override string Serialize()
        {
            ExpeditionCurrentStateWrapper wrapper = new ExpeditionCurrentStateWrapper
            {
                CurrentState = _expeditionStatus,
                ExpeditionLength = _expeditionLength,
                CurrentPhase = CurrentPhase,
                WasEventExecuted = _wasEventExecuted,
                WasEventSuccessful = _wasEventSuccessful
            };

            return JsonUtility.ToJson(wrapper);
        }
        
        public override void Deserialize(string jsonData)
        {
            ExpeditionCurrentStateWrapper wrapper = JsonUtility.FromJson<ExpeditionCurrentStateWrapper>(jsonData);

            _expeditionStatus = wrapper.CurrentState;
            _expeditionLength = wrapper.ExpeditionLength;
            CurrentPhase = wrapper.CurrentPhase;
            _wasEventExecuted = wrapper.WasEventExecuted;
            _wasEventSuccessful = wrapper.WasEventSuccessful;
        }

        /// <summary>
        /// Returns to BEGIN and READY with both outcome flags false. The stored expedition length
        /// and ReturnEvaluated are left unchanged.
        /// </summary>
        public override void ResetData()
        {
            _expeditionStatus = EExpeditionStatus.BEGIN;
            CurrentPhase = ELanterixEventPhase.READY;
            _wasEventExecuted = false;
            _wasEventSuccessful = false;
        }
        #endregion

    }
}
