/*
 * Shows one mission in a carousel slot. It sets the image and keeps the mission in Mission so the
 * panel can center it. For a locked mission it shows the lock overlay with the white icon and the
 * count of the medal in the first requirement.
 */
using UnityEngine;
using RG.Lanterix.Survival;
using UnityEngine.UI;
using TMPro;

public class MissionSlotController : MonoBehaviour
{

    /// <summary>
    /// Read by MissionPanelController.SetMissionOnCenter to find the clicked mission.
    /// </summary>
    public Mission Mission { get; private set; }

    [SerializeField]
    private GameObject _lockedMission;
    [SerializeField]
    private Image _missionImage;
    [SerializeField]
    private Image _medalImage;
    [SerializeField]
    private TextMeshProUGUI _medalCount;

    public void SetMissionData(Mission mission)
    {
        Mission = mission;
        _missionImage.sprite = mission.Image;

        if (!mission.IsUnlocked(MissionManager.Instance.GetMedalsStats()))
        {
            _lockedMission.SetActive(true);
            // Only the first requirement is shown, even when a mission has more than one.
            _medalImage.sprite = mission.Requirements[0].Medal.IconWhite;
            _medalCount.text = "x " + GetRequiredAmountOfMedalsToUnlockMission(mission);
        }
        else
        {
            // Unlocked missions leave the medal icon and count as they were; only the overlay is
            // hidden.
            _lockedMission.SetActive(false);
        }
    }

    private int GetRequiredAmountOfMedalsToUnlockMission(Mission mission)
    {
        return mission.Requirements[0].Number;
    }




}
