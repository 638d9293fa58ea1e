using TMPro;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    /// <summary>
    /// Set color for given text component (prefered for Server build)
    /// </summary>
    public class FontColorSetter : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _text;
        [SerializeField]
        private Color _colorToSet;

        /// <summary>
        /// Runs once on Awake; later colour changes on the text are not undone.
        /// </summary>
        private void Awake()
        {
            if (_text != null)
            {
                _text.faceColor = _colorToSet;
            }
        }
    }
}
