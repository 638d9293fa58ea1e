/*
 * Writes an integer stat once, at Start, into the TextMeshPro label on the same object, with an
 * optional suffix.
 */
using RG.Lanterix.EventEditor;
using TMPro;
using UnityEngine;

namespace RG.Lanterix.Common
{
    /// <summary>
    /// Returns data stored in the stat manager to be displayed on the UI
    /// </summary>
    public class GetStatValue : MonoBehaviour
    {
        public string key;
        public GlobalIntVariable variable;
        public string outOfNumber = string.Empty;

        private void Start()
        {
            TextMeshProUGUI txt = GetComponent<TextMeshProUGUI>();
            int toSet = -1;

            // A linked variable takes priority; the key is looked up in StatsManager only when no
            // variable is set.
            if (variable == null)
            {
                toSet = StatsManager.Instance.GetGlobalData(key);
            }
            else
            {
                toSet = variable.Value;
            }

            string cast = toSet.ToString();

            // The suffix is appended as is: a value of 3 with "/10" shows "3/10".
            if (!string.IsNullOrEmpty(outOfNumber))
            {
                cast += outOfNumber;
            }

            txt.text = cast;
        }
    }
}
