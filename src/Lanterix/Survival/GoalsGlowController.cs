/*
 * Pulses the alpha of a checkmark and a highlight image while they are shown, and switches both
 * off on the first frame after Hide. Show resets the shared alpha to full, so the first Update
 * flips it to fading down. Update then eases the alpha toward 0 until it falls to 0.05, and back
 * toward 1 until it reaches 0.95, writing the value into both images every frame.
 */
using RG.Lanterix.Common;
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Survival
{
    public class GoalsGlowController : MonoBehaviour
    {
        [SerializeField]
        private Image _checkmark;

        [SerializeField]
        private Image _highlight;
        
        public bool Visible => _visible;

        private bool _shouldHide;
        private bool _visible;
        
        private bool _decrease;
        private const float MINIMUM_ALPHA = 0.05f;
        private const float MAXIMUM_ALPHA = 0.95f;
        private const float DEFAULT_LERP_SPEED = 0.1f;
        
        [SerializeField]
        private float _lerpSpeed = DEFAULT_LERP_SPEED;
        /// <summary>
        /// Current alpha shared by both images.
        /// </summary>
        private float _fadeLerp = 1.0f;

        public void Show()
        {
            _checkmark.gameObject.SetActive(true);
            _highlight.gameObject.SetActive(true);
            _shouldHide = false;
            _visible = true;
            _fadeLerp = 1.0f;
            _decrease = false;
        }

        public void Hide()
        {
            _shouldHide = true;
        }

        private void Update()
        {
            // While hidden, every frame returns at once until Show is called again.
            if (_visible == false) return;

            if (_shouldHide == false)
            {
                if (_decrease)
                {
                    // Each frame Lerp covers a fraction of the remaining distance, so steps shrink
                    // and the 0.05 threshold, not zero, ends the fade. At speed 0.1 and 60 fps, an
                    // alpha of 1 drops by about 0.0017 per frame.
                    _fadeLerp = Mathf.Lerp(_fadeLerp, 0.0f, _lerpSpeed * Time.deltaTime);
                    if (_fadeLerp <= MINIMUM_ALPHA)
                    {
                        _decrease = false;
                    }
                }
                else
                {
                    _fadeLerp = Mathf.Lerp(_fadeLerp, 1.0f, _lerpSpeed * Time.deltaTime);
                    if (_fadeLerp >= MAXIMUM_ALPHA)
                    {
                        _decrease = true;
                    }
                }

                // Only alpha changes; the images keep their inspector RGB.
                _checkmark.color = new Color(_checkmark.color.r, _checkmark.color.g,
                    _checkmark.color.b, _fadeLerp);
                _highlight.color = new Color(_highlight.color.r, _highlight.color.g,
                    _highlight.color.b, _fadeLerp);
            }
            else
            {
                // Hide takes effect here instead of immediately, so the images keep their last
                // alpha until this frame.
                _checkmark.gameObject.SetActive(false);
                _highlight.gameObject.SetActive(false);
                _visible = false;
            }
        }
    }
}
