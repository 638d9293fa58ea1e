/*
 * Shows one goal medal of the current mission on start. It picks the icon image and sprite from
 * whether the medal was achieved now, earlier, or not at all, and labels it with the goal's name.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
   
namespace RG.Lanterix.Survival
{
    public class MedalIconController : MonoBehaviour
    {
        [SerializeField]
        private int _medalIndex;
        [SerializeField]
        private Image _medalImage;
        [SerializeField]
        private Image _medalAchievedNow;
        [SerializeField]
        private TextMeshProUGUI _medalName;

        private void Start()
        {
            Mission mission = MissionManager.Instance.GetCurrentMission();

            // Without a mission, without goals, or without a goal at _medalIndex, the icon hides
            // itself and does nothing more.
            if (mission == null || mission.Goals == null || mission.Goals.Count <= _medalIndex)
            {
                gameObject.SetActive(false);
                return;
            }

            // The runtime medal state and the goal's medal asset are read at the same index.
            GoalMedal goalMedal = mission.RuntimeData.Medals[_medalIndex];

            Image renderer = EnableCorrectImageRenderer(goalMedal);
            renderer.sprite = GetSpriteToSet(goalMedal, mission.Goals[_medalIndex].Medal);
            
            _medalName.text = mission.Goals[_medalIndex].Goal.Name;
        }

        private Image EnableCorrectImageRenderer(GoalMedal medal)
        {
            Image renderer = null;
            // Only a medal achieved in this run for the first time uses the separate achieved-now
            // image; GetSpriteToSet applies the same test, so image and sprite stay paired.
            if (medal.IsAchieved && !medal.PreviouslyAchieved)
            {
                _medalImage.enabled = false;
                _medalAchievedNow.enabled = true;
                renderer = _medalAchievedNow;
            }
            else
            {
                _medalImage.enabled = true;
                _medalAchievedNow.enabled = false;
                renderer = _medalImage;
            }
            return renderer;
        }

        private Sprite GetSpriteToSet(GoalMedal goalMedal, Medal medal)
        {
            // Achieved now but not before gives the achieved-now icon; achieved before gives the
            // white icon whatever IsAchieved says; never achieved gives the not-achieved icon.
            if (goalMedal.IsAchieved && !goalMedal.PreviouslyAchieved)
            {
                return medal.EndingIconAchievedNow;
            }
            else if (goalMedal.PreviouslyAchieved)
            {
                return medal.IconWhite;
            }
            else
            {
                return medal.EndingIconNotAchieved;
            }
        }
    }
}
