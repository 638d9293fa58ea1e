using System.Collections.Generic;

namespace RG.Core.Data.Specialisations
{
    /// <summary>
    /// Named timers; an unknown id reads as time 0, neither later nor earlier than any time.
    /// </summary>
    public class TimeData : DataObject
    {
        #region Fields
        private Dictionary<string, Timer> _timers = new Dictionary<string, Timer>();
        #endregion

        /// <summary>
        /// Advances every running timer by deltaTime times its multiplier.
        /// </summary>
        public void UpdateTimers(float deltaTime)
        {
            foreach (Timer timer in _timers.Values)
            {
                if (!timer.Paused)
                {
                    timer.Time += deltaTime * timer.Multiplier;
                }
            }
        }

        /// <summary>
        /// Returns the new timer, or null when the id is already taken.
        /// </summary>
        public Timer AddTimer(string id, bool paused, float startTime, float multiplier, params string[] tags)
        {
            if (_timers.ContainsKey(id))
            {
                return null;
            }

            var timer = new Timer { Paused = paused, Time = startTime, Multiplier = multiplier, Tags = tags };
            _timers.Add(id, timer);
            return timer;
        }

        public bool RemoveTimer(string id)
        {
            return _timers.Remove(id);
        }

        public float GetTime(string id)
        {
            Timer timer;
            return _timers.TryGetValue(id, out timer) ? timer.Time : 0f;
        }

        public bool IsLater(string id, float time)
        {
            Timer timer;
            return _timers.TryGetValue(id, out timer) && timer.Time > time;
        }

        public bool IsEarlier(string id, float time)
        {
            Timer timer;
            return _timers.TryGetValue(id, out timer) && timer.Time < time;
        }

        public override void ResetData()
        {
            _timers.Clear();
        }

        public class Timer
        {
            public bool Paused;
            public float Time;
            public float Multiplier;
            public string[] Tags;
        }
    }
}
