/*
 * Shows the mission currently selected in MissionManager: its slot, title, description and one
 * goal row per goal. The Start button is enabled only when current medal stats unlock the mission,
 * and goal rows are pooled across refreshes. StartMission stops all audio on the master bus and
 * resets the survival save. It then sets the mission, assigns the mission's captain unless the
 * mission sets one itself, flags a survival-only run and starts survival.
 */
using I2.Loc;
using RG.Core.SaveSystem;
using RG.Lanterix.Common;
using RG.Lanterix.EventEditor;
using RG.Lanterix.Survival;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MissionDescriptionPanelController : MonoBehaviour
{
    #region Editable Fields
    [SerializeField]
    private MissionSlotController _missionSlot;
    [SerializeField]
    private TextMeshProUGUI _missionTitle;
    [SerializeField]
    private TextMeshProUGUI _missionDescription;
    [SerializeField]
    private Transform _missionGoalsHolder;
    [SerializeField]
    private GameObject _missionGoalPrefab;
    [SerializeField]
    private Button _startButton;
    #endregion

    #region Hidden Fields
    [SerializeField]
    public SaveEvent _survivalSaveEvent;
    [SerializeField]
    public CharacterList _characterList;
    [SerializeField]
    public GlobalBoolVariable _onlySurvival;
    /// <summary>
    /// Pool of goal rows that grows as needed and never shrinks; surplus rows are hidden.
    /// </summary>
    private List<MissionGoalController> _missionGoals;
    [SerializeField]
    private string _masterBus = "bus:/Master";
    [SerializeField]
    private LocalizedString _mainObjectiveTerm;
    [SerializeField]
    private LocalizedString _challengeObjectiveTerm;
    [SerializeField]
    private GlobalIntVariable _previousCaptain;
    #endregion

    #region Methods Unity
    /// <summary>
    /// On enable sets the description.
    /// </summary>
    private void OnEnable()
    {
        SetCurrentMissionDescription();
    }
    #endregion

    #region Other Methods
    /// <summary>
    /// Sets the current mission description and interactable start button.
    /// </summary>
    public void SetCurrentMissionDescription()
    {
        Mission currentMission = MissionManager.Instance.GetCurrentMission();

        // This is recomputed on every refresh, so cycling to a locked mission disables the button.
        _startButton.interactable = currentMission.IsUnlocked(MissionManager.Instance.GetMedalsStats());

        _missionSlot.SetMissionData(currentMission);
        _missionTitle.text = currentMission.Name;
        _missionDescription.text = currentMission.Description;

        if (_missionGoals == null)
        {
            _missionGoals = new List<MissionGoalController>();
        }

        // Medals is indexed alongside Goals, so each goal needs a medal at the same index.
        // Example: 3 goals with 5 pooled rows reuses rows 0–2 and hides rows 3–4; 4 goals with 2
        // pooled rows reuses both rows and instantiates 2 more under the holder.
        for (int i = 0; i < currentMission.Goals.Count; i++)
        {
            if (i < _missionGoals.Count)
            {
                _missionGoals[i].gameObject.SetActive(true);
                _missionGoals[i].SetGoal(currentMission.Goals[i], currentMission.RuntimeData.Medals[i].IsAchieved, _mainObjectiveTerm, _challengeObjectiveTerm);
            }
            else
            {
                // New rows are not activated explicitly, so they appear with the prefab's own
                // active state.
                _missionGoals.Add(Instantiate(_missionGoalPrefab, _missionGoalsHolder).GetComponent<MissionGoalController>());
                _missionGoals[_missionGoals.Count - 1].SetGoal(currentMission.Goals[i], currentMission.RuntimeData.Medals[i].IsAchieved, _mainObjectiveTerm, _challengeObjectiveTerm);
            }
        }

        if (currentMission.Goals.Count < _missionGoals.Count)
        {
            for (int i = currentMission.Goals.Count; i < _missionGoals.Count; i++)
            {
                _missionGoals[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Starts the survival.
    /// </summary>
    public void StartMission()
    {
        var mission = MissionManager.Instance.GetCurrentMission();
        StopMusic();
        _survivalSaveEvent.ResetGame();
        MissionManager.Instance.SetActualMission(mission);
        // Missions with SetCaptainExternal skip this step; for the others, the mission's captain
        // is added to the list and its id is stored as previous captain.
        if (!mission.SetCaptainExternal) {
	        _characterList.AddCharToList(mission.Captain);
            _previousCaptain.Value = _characterList.GetCharacterSet.GetCharacterId(mission.Captain);
        }
        _onlySurvival.Value = true;
        Singleton<GameManager>.Instance.StartSurvival();
    }

    /// <summary>
    /// Stops the music.
    /// </summary>
    private void StopMusic()
    {
        // ALLOWFADEOUT lets playing events fade out rather than cut off.
        FMODUnity.RuntimeManager.GetBus(_masterBus).stopAllEvents(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
    }
    #endregion
}
