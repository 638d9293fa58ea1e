/*
 * Carousel of five mission slots over the missions from MissionManager; the middle slot, index 2,
 * holds the selection. _currentIndex is the mission in the leftmost slot, and slot k shows mission
 * (_currentIndex + k) modulo the count, so centering mission i sets _currentIndex to i − 2,
 * wrapped. OnEnable loads the list once, centers the current mission, or the first unlocked one
 * when the current mission is null or the survival mission, and redraws the slots. The cycle
 * methods step by one with wrap-around, and SetCurrentMission saves the centered mission to
 * MissionManagerData.
 */
using UnityEngine;
using TMPro;
using RG.Lanterix.Survival;
using System.Collections.Generic;


public class MissionPanelController : MonoBehaviour
{
    [SerializeField]
    private MissionSlotController[] _missionSlotControllers;
    [SerializeField]
    private TextMeshProUGUI _missionTitle;
    [SerializeField]
    private MissionManagerData _missionManagerData;

    /// <summary>
    /// Index of the mission shown in slot 0.
    /// </summary>
    private int _currentIndex;
    private List<Mission> _allMissions;

    /// <summary>
    /// Slot index of the centered, selected mission.
    /// </summary>
    private const int CENTER_INDEX = 2;

    private int Modulo(int a, int b)
    {
        // C#'s % keeps the sign of a, so negatives are shifted up; for example, Modulo(-2, 7) = 7
        // + (-2) = 5.
        if (a < 0)
        {
            return b + (a % b);
        }
        return a % b;
    }

    public void SetMissionOnCenter(MissionSlotController missionSlot)
    {
        for (int i = 0; i < _allMissions.Count; i++)
        {
            if (missionSlot.Mission == _allMissions[i])
            {
                // Shifts left by two so mission i lands in the center slot.
                _currentIndex = Modulo(i - CENTER_INDEX, _allMissions.Count);
                UpdateMissionDisplay();
                return;
            }
        }
    }

    public void SetCurrentMission()
    {
        // Stores whichever mission is centered right now.
        _missionManagerData.CurrentMission = _allMissions[GetCycledIndexOfNumber(CENTER_INDEX)];
    }

    private void OnEnable()
    {
        // The mission list is fetched on the first enable only and reused afterwards.
        if (_allMissions == null)
        {
            _allMissions = MissionManager.Instance.GetAllMissions();
        }

        if(_missionManagerData.CurrentMission == null || _missionManagerData.CurrentMission == _missionManagerData.SurvivalMission)
        {
            SetIndexOnFirstActiveMission();
        }
        else
        {
            SetIndexOnActiveMission();
        }

        UpdateMissionDisplay();
    }

    public void SetIndexOnFirstActiveMission()
    {
        for (int i = 0; i < _allMissions.Count; i++)
        {
            if (_allMissions[i].IsUnlocked(MissionManager.Instance.GetMedalsStats()))
            {
                _currentIndex = Modulo(i - CENTER_INDEX, _allMissions.Count);                
                return;
            }
        }
        // With no unlocked mission, the mission at index 2 ends up centered.
        _currentIndex = 0;
    }

    public void SetIndexOnActiveMission()
    {
        Mission currentMission = MissionManager.Instance.GetCurrentMission();
        for (int i = 0; i < _allMissions.Count; i++)
        {
            if (_allMissions[i] == currentMission)
            {
                _currentIndex = Modulo(i - CENTER_INDEX, _allMissions.Count);
                return;
            }
        }
        _currentIndex = 0;
    }

    public int GetCycledIndexOfNumber(int number)
    {
        // Example: with 7 missions, _currentIndex 6 and number 2 give 8 % 7 = 1.
        return (_currentIndex + number) % _allMissions.Count;
    }

    public void CycleMissionForth()
    {
        _currentIndex++;

        if (_currentIndex >= _allMissions.Count)
        {
            _currentIndex = 0;
        }

        UpdateMissionDisplay();
    }

    public void CycleMissionBack()
    {
        _currentIndex--;

        if (_currentIndex < 0)
        {
            _currentIndex = _allMissions.Count - 1;
        }

        UpdateMissionDisplay();
    }

    public void UpdateMissionDisplay()
    {
        // Precondition: at least five slot controllers. With fewer than five missions, the same
        // mission appears in more than one slot.
        _missionSlotControllers[0].SetMissionData(_allMissions[GetCycledIndexOfNumber(0)]);
        _missionSlotControllers[1].SetMissionData(_allMissions[GetCycledIndexOfNumber(1)]);
        _missionSlotControllers[2].SetMissionData(_allMissions[GetCycledIndexOfNumber(2)]);
        _missionSlotControllers[3].SetMissionData(_allMissions[GetCycledIndexOfNumber(3)]);
        _missionSlotControllers[4].SetMissionData(_allMissions[GetCycledIndexOfNumber(4)]);

        _missionTitle.text = _allMissions[GetCycledIndexOfNumber(CENTER_INDEX)].Name;
    }

}
