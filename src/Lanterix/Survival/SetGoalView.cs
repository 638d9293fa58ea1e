/*
 * Shows one goal entry. SetGoalViewData always sets the label text. A finished goal turns on the
 * done marker and sets the image to white. A failed goal turns on the fail marker and sets the
 * image to white. A goal in progress hides both markers and leaves the image color unchanged.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Survival
{
    public class SetGoalView : MonoBehaviour
    {
        [SerializeField] private Image _imgae = default;
        [SerializeField] private TextMeshProUGUI _text = default;
        [SerializeField] private GameObject _done = default;

        [SerializeField] private GameObject _fail = default;

        public enum EGoalStatus
        {
            FINISHED,
            IN_PROGRESS,
            FAILED
        }

        public void SetGoalViewData(EGoalStatus status, string goalName)
        {
            if (status == EGoalStatus.FINISHED)
            {
                _done.SetActive(true);
                _imgae.color = Color.white;
            }
            else if (status == EGoalStatus.FAILED)
            {
                _fail.SetActive(true);
                _imgae.color = Color.white;
            }
            else if (status == EGoalStatus.IN_PROGRESS)
            {
                _fail.SetActive(false);
                _done.SetActive(false);
            }

            _text.text = goalName;
        }
    }
}
