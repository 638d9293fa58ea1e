/*
 * Singleton that owns a set of named timers in TimeData. Every CustomUpdate advances them all by
 * the frame's delta time, and other code adds, removes, reads and compares them by id. Adding and
 * removing report success as a bool and log the outcome through DebugManager, with an error when
 * the id already exists or is missing.
 */
using UnityEngine;
using RG.Core.Base;
using RG.Core.Data.Abstractions;
using RG.Core.Data.Specialisations;
using RG.Core.Flow.Abstractions;

namespace RG.Core.Flow.Specialisations
{

    public class TimeManager : RGMonoBehaviourSingleton<TimeManager>, IManager, IDataOwner<TimeData>
    {
        #region Fields
        //references
        #region IDataOwner
        [SerializeField]
        private TimeData _data = null;
        #endregion
        #endregion

        #region MonoBehaviourCallbacks
        protected override void CustomUpdate()
        {
            base.CustomUpdate();

            // Time.deltaTime is scaled by Time.timeScale, so the timers halt while timeScale is 0.
            // How each timer's multiplier and paused flag apply is up to TimeData.
            _data.UpdateTimers(Time.deltaTime);
        }
        #endregion

        public bool AddTimer(string id, bool paused = false, float startTime = 0f, float multiplier = 1f, params string[] tags)
        {
            // A null result from TimeData is taken to mean the id is already in use; no other
            // cause of failure is reported.
            if (_data.AddTimer(id, paused, startTime, multiplier, tags) != null)
            {
                DebugManager.LogFormat("Timer {0} added.", id);
                return true;
            }
            else
            {
                DebugManager.LogErrorFormat("Timer {0} already exists.", this, id);
                return false;
            }
        }

        public bool RemoveTimer(string id)
        {
            if (_data.RemoveTimer(id))
            {
                DebugManager.LogFormat("Timer {0} removed.", id);
                return true;
            }
            else
            {
                DebugManager.LogErrorFormat("Timer {0} does not exist.", this, id);
                return false;
            }
        }

        public float GetTime(string id)
        {
            return _data.GetTime(id);
        }

        public bool IsLater(string id, float time)
        {
            return _data.IsLater(id, time);
        }

        public bool IsEarlier(string id, float time)
        {
            return _data.IsEarlier(id, time);
        }

        public void ResetData()
        {
            _data.ResetData();
        }

        #region Properties
        /// <summary>
        /// Get or set data owner
        /// </summary>
        public TimeData Data
        {
            protected get { return _data; }
            set { _data = value; }
        }
        #endregion
    }
}
