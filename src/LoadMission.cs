/*
 * Menu button that starts a mission: Start wires the click handler and shows the mission's name on
 * the button's child Text.
 */
using RG.Core.SaveSystem;
using RG.Lanterix.Common;

using RG.Lanterix.EventEditor;
using UnityEngine;
using UnityEngine.UI;

public class LoadMission : MonoBehaviour {

    public RG.Lanterix.Survival.Mission Mission;
    public SaveEvent _gameData;
    public RG.Lanterix.Survival.CharacterList _characterList;
    public GlobalBoolVariable _onlySurvival;

    void Start()
    {
        Button button = GetComponent<Button>();
        button.onClick.AddListener(LoadGameMission);
        button.GetComponentInChildren<Text>().text = Mission.Name;
    }

    /// <summary>
    /// The game data is reset before SetActualMission configures the scheduler, and the captain is
    /// added to the list before StartSurvival runs.
    /// </summary>
    private void LoadGameMission()
    {
        _gameData.ResetGame();
        RG.Lanterix.Survival.MissionManager.Instance.SetActualMission(Mission);
        if (!Mission.SetCaptainExternal)
        {
            _characterList.AddCharToList(Mission.Captain); 
        }
        _onlySurvival.Value = true;
        GameManager.Instance.StartSurvival();
    }
}
