/*
 * Awake caches the label, and OnEnable rebuilds its text from content each time the object is
 * enabled, so the text is recomputed on every enable.
 */
using System.Text;
using TMPro;
using UnityEngine;
using I2.Loc;

namespace RG.Lanterix.Common
{
    /// <summary>
    /// Displays several localized strings in one label, one per line.
    /// </summary>
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class LocalizeMultiTexts : MonoBehaviour
    {
        public LocalizedString[] content;
        private TextMeshProUGUI label;

        private void Awake()
        {
            label = GetComponent<TextMeshProUGUI>();
        }

        private void OnEnable()
        {
            label.text = ConvertStringArrayToString(content);
        }

        static string ConvertStringArrayToString(LocalizedString[] array)
        {
            // Concatenate all the elements into a StringBuilder.
            StringBuilder builder = new StringBuilder();

            string line;

            foreach (LocalizedString value in array)
            {
                // The implicit conversion turns each entry into its text.
                line = value;
                builder.Append(line);
                // A newline follows every entry, including the last, so two entries produce text
                // that ends in a newline; an empty array gives an empty string.
                builder.Append(System.Environment.NewLine);
            }
            return builder.ToString();
        }
    }
}
