/*
 * A condition check run as a node canvas: each Run evaluates the EE_ConditionEvaluationNode.
 * SurvivalEvent.CanBeDrawn sets IsEventScheduled before each run and reads Result afterwards. The
 * phase is put back to READY after every run.
 */
using RG.Core.Base;
using UnityEngine;
using NodeEditorFramework;

namespace RG.Lanterix.EventEditor
{
    [NodeCanvasType("Event Editor/Condition Event", "Create new Condition Event",
        "New Condition Event", "Create new Condition Event")]
    [CreateAssetMenu(menuName = "60 Lanterix!/Event Editor/New Condition Event")]
    public class ConditionEvent : LanterixEvent
    {
        #region PRIVATE_FIELDS
        
        /// <summary>
        /// Flag to set true if this here event was actually scheduled
        /// </summary>
        private bool _isEventScheduled;

        /// <summary>
        /// Starts true and keeps whatever value was last written. None of this class's methods
        /// reset it, not even ResetData.
        /// </summary>
        private bool _result = true;

        #endregion

        #region PROPERTIES

        public bool IsEventScheduled
        {
            get { return _isEventScheduled; }
            set { _isEventScheduled = value; }
        }

        public bool Result
        {
            get { return _result; }
            set { _result = value; }
        }
        #endregion
        

        #region PUBLIC_METHODS

        protected override void SetInitialPhase()
        {
            CurrentPhase = ELanterixEventPhase.READY;
        }

        /// <summary>
        /// Returning to READY rather than FINISHED makes Run treat every call as a fresh start.
        /// EndEvent is never reached.
        /// </summary>
        protected override void UpdateCurrentPhase()
        {
            CurrentPhase = ELanterixEventPhase.READY;
        }

        protected override void Execute()
        {            
            ExecuteNode("EE_ConditionEvaluationNode");
        }

        public override void ResetData()
        {
            CurrentPhase = ELanterixEventPhase.READY;
        }
        #endregion
    }
}
