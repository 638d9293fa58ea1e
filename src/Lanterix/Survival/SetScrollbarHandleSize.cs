/*
 * Forces a Scrollbar handle to a fixed size. The size is applied 0.05 s after Awake and after each
 * enable instead of at once. ResetScrollbar also moves the value to 1, immediately or after a
 * given delay.
 */
using RG.Core.Base;
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Survival
{
    [RequireComponent(typeof(Scrollbar))]
    public class SetScrollbarHandleSize : RGMonoBehaviour
    {
        [SerializeField]
        [Tooltip("Desired size of the Scrollbar handle.")]
        float _scrollbarHandleSize;

        Scrollbar _scrollbar;

        void Awake()
        {
            _scrollbar = GetComponent<Scrollbar>();
            SetSizeDelayed();
        }

        void OnEnable()
        {
            SetSizeDelayed();
        }
        public void ResetScrollbarDelayed(float delay)
    	{
            // Invoke takes the method by name, so renaming ResetScrollbar without updating nameof
            // would break this call.
            Invoke(nameof(ResetScrollbar), delay);
    	}
        public void ResetScrollbar()
        {
            SetSize();
            // Sets the size first so the handle has its fixed size when the value is moved to 1.
            _scrollbar.value = 1f;
        }
        public void SetSizeDelayed()
        {
            Invoke(nameof(SetSize), 0.05f);
        }
        public void SetSize()
        {
            _scrollbar.size = _scrollbarHandleSize;
        }
    }
}
