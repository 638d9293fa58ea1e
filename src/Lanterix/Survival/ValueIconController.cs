/*
 * Shows one sprite as both background and foreground, with the foreground fill set to a value
 * clamped to 0..1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Survival
{
    public class ValueIconController : MonoBehaviour
    {
        [SerializeField] private Image _backgroundImage;
        [SerializeField] private Image _valueImage;

        public void SetSprite(Sprite sprite)
        {
            _backgroundImage.sprite = sprite;
            _valueImage.sprite = sprite;
        }

        /// <summary>
        /// Clamping means 1.3 gives a full fill and -0.2 an empty one.
        /// </summary>
        public void SetValue(float value)
        {
            if (value < 0)
                value = 0;
            else if (value > 1)
                value = 1;
            _valueImage.fillAmount = value;
        }
    }
}
