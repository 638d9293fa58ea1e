/*
 * Keeps the survival run's day counter and a few day flags in one saveable asset. Serialize and
 * Deserialize copy only CurrentDay, DailyEventResolved and LandedOnPlanet through a wrapper, so
 * DaysToSkip, StarlogOpened and ShouldLandOnPlanet live only in memory. ResetData puts a new run
 * back on day 1 with all its bool flags cleared.
 */
using RG.Core.Base;
using RG.Core.SaveSystem;

using System;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    [CreateAssetMenu(menuName = "60 Lanterix!/New Survival Data")]
    public class SurvivalData : RGScriptableObject, ISaveable
    {
        private const string SAVE_ID = "SO_survivalData";
        
        public int CurrentDay;
        public bool DailyEventResolved;
        public bool LandedOnPlanet;

        /// <summary>
        /// The current day with the skipped days added: CurrentDay 3 with DaysToSkip 4 gives 7.
        /// </summary>
        public int DisplayDay
        {
            get
            {
                return CurrentDay + _daysToSkip;
            }
        }

        public int DaysToSkip
        {
            get
            {
                return _daysToSkip;
            }
            set
            {
                _daysToSkip = value;
            }
        }

        /// <summary>
        /// True once the Starlog has been opened, and always true after day 1; on day 2 it is true
        /// even if StarlogOpened is false.
        /// </summary>
        public bool StarlogOpenedOnFirstDay
        {
            get
            {
                return _starlogOpened || CurrentDay > 1;
            }
        }

        public bool StarlogOpened
        {
            get
            {
                return _starlogOpened;
            }

            set
            {
                _starlogOpened = value;
            }
        }
        public bool ShouldLandOnPlanet { get; set; }

        private int _daysToSkip = 0;
        private bool _starlogOpened;

        [SerializeField]
        private SaveEvent _saveEvent;

        private void OnEnable()
        {
            Register();
        }

        private void OnDestroy()
        {
            Unregister();
        }

        public string Serialize()
        {
            SurvivalDataWrapper wrapper = new SurvivalDataWrapper
            {
                CurrentDay = CurrentDay,
                DailyEventResolved = DailyEventResolved,
                LandedOnPlanet = LandedOnPlanet,
            };

            return JsonUtility.ToJson(wrapper);
        }

        /// <summary>
        /// DaysToSkip and the Starlog flag are not in the wrapper, so loading leaves their
        /// in-memory values as they are.
        /// </summary>
        public void Deserialize(string jsonData)
        {
            SurvivalDataWrapper wrapper = JsonUtility.FromJson<SurvivalDataWrapper>(jsonData);

            CurrentDay = wrapper.CurrentDay;
            LandedOnPlanet = wrapper.LandedOnPlanet;

            DailyEventResolved = wrapper.DailyEventResolved;
        }

        public void Register()
        {
            _saveEvent.RegisterListener(this);
        }

        public void Unregister()
        {
            _saveEvent.UnregisterListener(this);
        }

        public string ID
        {
            get
            {
                return Guid;
            }
        }

        public void ResetData()
        {
            CurrentDay = 1;
            DailyEventResolved = false;
            _starlogOpened = false;
            LandedOnPlanet = false;
            ShouldLandOnPlanet = false;
        }
    }

}
