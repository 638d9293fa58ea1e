/*
 * Scene-level access point for mission state, reached through the static Instance set by the first
 * MissionManager to wake. It forwards to a MissionManagerData asset for the current mission and
 * for medal and mission lists, and caches three of those results in fields on first use.
 * SetActualMission pushes a chosen mission's events, decks and start day into the Scheduler before
 * play. The count methods scan every mission's saved medal entries.
 */
using RG.Core;
using RG.Core.Base;
using RG.Lanterix.GoalEditor;

using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    

    public class MissionManager : RGMonoBehaviour
    {
        [SerializeField]
        private MissionManagerData _missionManagerData;
        [SerializeField]
        private Scheduler _scheduler;

        /// <summary>
        /// These caches fill lazily. Only _medalStats is refreshed later, by UnlockMedal;
        /// _allMedalsCount and _allMissions keep their first result for the life of this component.
        /// </summary>
        private Dictionary<string, int> _medalStats;
        private Dictionary<string, int> _allMedalsCount;
        private List<Mission> _allMissions;

        private static MissionManager _instance;
        public static MissionManager Instance
        {
            get
            {
                return _instance;
            }
        }

        public bool IsMissionOngoing()
        {
            return _missionManagerData.CurrentMission != null && _missionManagerData.CurrentMission != _missionManagerData.SurvivalMission;
        }

        /// <summary>
        /// The first instance to wake becomes Instance; a later one only logs a warning and is not
        /// removed by this code.
        /// </summary>
        private void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
            }
            else
            {
                Debug.LogWarning("There was a second try to initiate MissionManager");
            }
        }

        /// <summary>
        /// Refreshes the medal-count cache after unlocking, so later GetNumberOfMedal calls include
        /// the new medal.
        /// </summary>
        public void UnlockMedal(Goal goal)
        {
            _missionManagerData.CurrentMission.UnlockMedal(goal);
            _medalStats = _missionManagerData.GetMedalsStats();
        }

        /// <summary>
        /// Calls CheckMissionMedalStatus last, so medals already achieved on this mission are
        /// marked as previously achieved before the run begins.
        /// </summary>
        public void SetActualMission(Mission mission)
        {
            _missionManagerData.CurrentMission = mission;
            _scheduler.SurvivalConfigureEvent = mission.ConfigureEvent;
            _scheduler.InitialEvent = mission.InitialEvent;
            _scheduler.StartDecks = mission.StartDecks;

            if (mission.SetInitialDay)
            {
                _scheduler.SkipDays(mission.InitialDay - 1);
            }

            mission.CheckMissionMedalStatus();
        }

        public int GetNumberOfMedal(Medal medal)
        {
            // GetMedalsStats fills the cache when it is empty, then _medalStats is read directly;
            // a medal with no entry gives 0.
            return GetMedalsStats().ContainsKey(medal.name) ? _medalStats[medal.name] : 0;
        }

        public int GetTotalMedalCount(Medal medal)
        {
            if (_allMedalsCount == null)
            {
                _allMedalsCount = _missionManagerData.GetTotalMedalsCount();
            }
            return _allMedalsCount.ContainsKey(medal.name) ? _allMedalsCount[medal.name] : 0;
        }

        public Dictionary<string, int> GetMedalsStats()
        {
            if (_medalStats == null)
            {
                _medalStats = _missionManagerData.GetMedalsStats();
            }
            return _medalStats;
        }

        public List<Mission> GetAllMissions()
        {
            if (_allMissions == null)
            {
                _allMissions = _missionManagerData.GetAllMissions();
            }
            return _allMissions;
        }

        public Mission GetCurrentMission()
        {
            return _missionManagerData.CurrentMission;
        }

        public int GetMissionWithAnyMedalsCount()
        {
            // Called only to make sure _allMissions is filled before the loop reads the field.
            GetAllMissions();
            int missionWithAnyMedalsCount = 0;

            for (int i = 0; i < _allMissions.Count; i++)
            {
                List<GoalMedal> medals = _allMissions[i].RuntimeData.Medals;

                for (int j = 0; j < medals.Count; j++)
                {
                    if (medals[j].IsAchieved)
                    {
                        missionWithAnyMedalsCount++;
                        break;
                    }
                }
            }
            return missionWithAnyMedalsCount;
        }

        /// <summary>
        /// A mission whose medal list is empty has no unachieved entry and so counts here. For
        /// example, the lists [achieved, achieved], [achieved, not] and [] give 2.
        /// </summary>
        public int GetMissionWithAllMedalsCount()
        {
            GetAllMissions();
            int missionWithAllMedalsCount = 0;

            for (int i = 0; i < _allMissions.Count; i++)
            {
                bool missionWithAllMedals = true;
                List<GoalMedal> medals = _allMissions[i].RuntimeData.Medals;

                for (int j = 0; j < medals.Count; j++)
                {
                    if (!medals[j].IsAchieved)
                    {
                        missionWithAllMedals = false;
                    }
                }

                if (missionWithAllMedals)
                {
                    missionWithAllMedalsCount++;
                }
            }
            return missionWithAllMedalsCount;
        }
    }

}
