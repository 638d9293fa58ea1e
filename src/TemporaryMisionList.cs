/*
 * Builds one button per mission in the assigned list when the object wakes, parenting each to the
 * container and resetting its local transform. Each button's Button component is enabled only when
 * the current medal totals unlock the mission. Its LoadMission component receives the mission
 * along with the save, character and survival-flag references.
 */
using RG.Lanterix.EventEditor;
using RG.Lanterix.Survival;
using RG.Core.SaveSystem;
using UnityEngine;
using UnityEngine.UI;

public class TemporaryMisionList : MonoBehaviour
{
    [SerializeField]
    private MissionList _missionList;
    [SerializeField]
    private GameObject _buttonPrefab;
    [SerializeField]
    private GameObject _container;
    [SerializeField]
    private SaveEvent _gameData;
    [SerializeField]
    private CharacterList _characterList;
    [SerializeField]
    private GlobalBoolVariable _onlySurvival;
    
    private void Awake()
    {
        // Medal totals are read once and reused for every mission's unlock check.
        var tempMedals = MissionManager.Instance.GetMedalsStats();
        for ( var i = 0; i < _missionList.Missions.Count; i++ )
        {
            var tempButton = Instantiate( _buttonPrefab );
            tempButton.transform.SetParent( _container.transform );
            // SetParent keeps the world pose by default, so scale, rotation and position are reset
            // to place the button cleanly inside the container.
            tempButton.transform.localScale = Vector3.one;
            tempButton.transform.localRotation = Quaternion.identity;
            tempButton.transform.localPosition = new Vector3( 0, 0, 0 );

            var tempMission = _missionList.Missions[i];
            var tempButtonInteractable = tempMission.IsUnlocked( tempMedals );
            tempButton.GetComponent<Button>().enabled = tempButtonInteractable;

            var tempSetupText = tempButton.GetComponent<LoadMission>();
            tempSetupText.Mission = _missionList.Missions[i];
            tempSetupText._gameData = _gameData;
            tempSetupText._characterList = _characterList;
            tempSetupText._onlySurvival = _onlySurvival;
        }
    }
}
