/*
 * Wraps the TextMeshPro label on the same object and either replaces its text or adds paragraphs
 * to it.
 */
using System;
using TMPro;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    public class TextContent : EventContent
    {
        private TextMeshProUGUI _textMeshPro;

        public string CurrentText => _textMeshPro.text;

        private void Awake()
        {
            _textMeshPro = GetComponent<TextMeshProUGUI>();
        }

        public void SetText(string localizedString)
        {
            _textMeshPro.text = localizedString;
        }

        /// <summary>
        /// Fetches the label if Awake has not run yet. Non-empty text is separated by a blank line,
        /// so appending "A" and then "B" gives A, two newlines, B.
        /// </summary>
        public void AppendText(string localizedString)
        {
            if (_textMeshPro == null)
            {
                _textMeshPro = GetComponent<TextMeshProUGUI>();
            }

            if (!string.IsNullOrEmpty(_textMeshPro.text))
            {
                _textMeshPro.text += Environment.NewLine + Environment.NewLine;
            }

            _textMeshPro.text += localizedString;
        }
    }
}
