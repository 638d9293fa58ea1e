using RG.Lanterix.Survival;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cycles through all missions, writing the chosen one into the mission data and refreshing the
/// description panel.
/// </summary>
public class MissionChangeController : MonoBehaviour
{
    #region Editable Fields
    [SerializeField]
    private MissionDescriptionPanelController _missionDescriptionPanel;
    [SerializeField]
    private MissionManagerData _missionManagerData;
    #endregion

    #region Hidden Fields
    private int _currentIndex = 0;
    private List<Mission> _allMissions;
    #endregion

    #region Methods Unity
    /// <summary>
    /// Get all missions.
    /// </summary>
    private void Awake()
    {
        // The list is fetched once; missions added later are not seen.
        _allMissions = MissionManager.Instance.GetAllMissions();
    }

    /// <summary>
    /// On enable sets the current mission index.
    /// </summary>
    private void OnEnable()
    {
        SetCurrentMissionIndex();
    }
    #endregion

    #region Other Methods
    /// <summary>
    /// Sets the current mission index.
    /// </summary>
    private void SetCurrentMissionIndex()
    {
        // Starts at the current mission's index. If it is not in the list, it starts at 0.
        Mission mission = MissionManager.Instance.GetCurrentMission();

        for(int i = 0; i < _allMissions.Count; i++)
        {
            if(_allMissions[i] == mission)
            {
                _currentIndex = i;
                return;
            }
        }

        _currentIndex = 0;
    }

    /// <summary>
    /// Sets the current mission and it's description.
    /// </summary>
    private void SetCurrentMission()
    {
        // Assumes the panel reads the mission from MissionManager, which is expected to reflect
        // this data.
        _missionManagerData.CurrentMission = _allMissions[_currentIndex];
        _missionDescriptionPanel.SetCurrentMissionDescription();
    }

    /// <summary>
    /// Cycles the missions forth.
    /// </summary>
    public void CycleMissionForth()
    {
        // Wraps forward, e.g. with 5 missions index 4 goes to 0. With no missions, indexing the
        // list throws.
        _currentIndex += 1;
        if (_currentIndex >= _allMissions.Count)
        {
            _currentIndex = 0;
        }

        SetCurrentMission();
    }

    /// <summary>
    /// Cycles the missions back.
    /// </summary>
    public void CycleMissionBack()
    {
        _currentIndex -= 1;
        if (_currentIndex < 0)
        {
            _currentIndex = _allMissions.Count - 1;
        }

        SetCurrentMission();
    }
    #endregion
}
