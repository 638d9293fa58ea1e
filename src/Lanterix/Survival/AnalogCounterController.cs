/*
 * Shows a number on three text digits, ones on the first field, tens on the second and hundreds on
 * the third. Values outside 0–999 log a warning but are still split and written.
 */
using TMPro;
using UnityEngine;

#pragma warning disable 0649

namespace RG.Lanterix.Survival
{
    public class AnalogCounterController : MonoBehaviour
    {
        [SerializeField, Tooltip("First digit of counter counting from right.")]
        private TextMeshProUGUI _firstDigit;

        [SerializeField, Tooltip("Second digit of counter counting from right.")]
        private TextMeshProUGUI _secondDigit;

        [SerializeField, Tooltip("Third digit of counter counting from right.")]
        private TextMeshProUGUI _thirdDigit;

        /// <summary>
        /// Each digit comes from remainder and division. For 123: first is 3, second is (120 % 100)
        /// / 10 = 2, third is (121 % 1000) / 100 = 1. Above 999 only the last three digits show, so
        /// 1234 shows 2, 3, 4.
        /// </summary>
        public void SetCounterValue(int value)
        {
            if (value > 999 || value < 0)
            {
                Debug.LogWarning("This digit can't display values bigger than 999 or negative values correctly.");
            }

            int first = (value % 10);
            int second = ((value - first) % 100) / 10;
            int third = ((value - second) % 1000) / 100;

            _firstDigit.text = first.ToString();
            _secondDigit.text = second.ToString();
            _thirdDigit.text = third.ToString();
        }
    }
}
