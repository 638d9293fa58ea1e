/*
 * Shows a glow image while the pointer hovers over the object, unless the glow is switched on
 * permanently through SetEnabled or the serialized flag; then hover is ignored and the image stays
 * visible. SetEnabled(false) hides the image at once, even under the pointer.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RG.Lanterix.Survival
{
    public class GlowController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private bool _enabled;

        [SerializeField] private Image _image;

        void Awake()
        {
            SetEnabled(_enabled);
        }

        public void SetEnabled(bool enable)
        {
            _enabled = enable;
            _image.enabled = enable;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (!_enabled)
            {
                _image.enabled = true;
            }
        }
        
        public void OnPointerExit(PointerEventData eventData)
        {
            if (!_enabled)
            {
                _image.enabled = false;
            }
        }
    }
}
