/*
 * Uses a Slider as the scrollbar of a ScrollRect. ChangeScrollRectPos and SetScrollRectPos write
 * slider values into the scroll rect, and SetSliderValueWithoutUpdatingScrollRect writes scroll
 * positions back into the slider, with a flag that stops the echo. Each frame the content bounds
 * are measured in viewport space and compared with the viewport size. The slider is then kept
 * visible, hidden, or made non-interactable according to the chosen behaviour. TopToBottom and
 * LeftToRight sliders have their axis flipped as 1 minus the value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.UI.ScrollRect;

namespace RG.Lanterix.Survival
{
    public class SetScrollRectPosition : MonoBehaviour {

        [SerializeField] ScrollRect _scrollRect;
        [SerializeField] Slider _slider;
        [SerializeField] bool _horizontalSlider;
        [SerializeField] EScrollbarBehaviour _scrollbarBehaviour;

        /// <summary>
        /// While false, ChangeScrollRectPos ignores calls, so a slider change caused by writing the
        /// slider value does not write back into the scroll rect.
        /// </summary>
        private bool _updateScrollRect = true;
        
        
        private RectTransform _viewRect; 
        private RectTransform _contentTransform;
        private Bounds _contentBounds;
        private Bounds _viewBounds;
        /// <summary>
        /// Margin the content must exceed the view by: a content height of 400.005 against a view
        /// of 400 does not count as needing scrolling, but 400.02 does.
        /// </summary>
        private const float UNITY_INTERNAL_DISASSEMBLED_CONST = 0.01f;
        /// <summary>
        /// Corner buffer reused by GetBounds on every call instead of allocating a new array each
        /// frame.
        /// </summary>
        private readonly Vector3[] _corners = new Vector3[4];

        private enum EScrollbarBehaviour
        {
            PERMANANENT_VISIBILITY,
            AUTO_HIDE,
            AUTO_DISABLE
        }
        
        void Awake()
        {
            // Content and viewport are cached once, so a later swap of the ScrollRect's content is
            // not seen.
            _contentTransform = _scrollRect.content; 
            _viewRect = _scrollRect.viewport;
        }
        void Update()
        {
            RefreshScrollBarVisibility();
        }
        void OnEnable()
        {
            RefreshScrollBarVisibility();
        }
        
        public void SetScrollRectPos( Vector2 pos )
        {
            int dirOffsetH = 0;
            int dirOffsetV = 0;

            // Reverses the axis for TopToBottom and LeftToRight: with the offset 1, slider 0.25
            // gives a normalized position of 0.75; with the offset 0 it gives 0.25.
            if (_slider.direction == Slider.Direction.TopToBottom) dirOffsetV = 1;
            if (_slider.direction == Slider.Direction.LeftToRight) dirOffsetH = 1;

            // Only one component of pos is used: x for a horizontal slider, y for a vertical one.
            if (_horizontalSlider)
            {
                _scrollRect.horizontalNormalizedPosition = Mathf.Clamp( Mathf.Abs(dirOffsetH-pos.x), 0, 1);
            }
            else
            {
                _scrollRect.verticalNormalizedPosition = Mathf.Clamp( Mathf.Abs(dirOffsetV-pos.y), 0, 1);
            }
        }

        public void ChangeScrollRectPos()
        {
            if (_updateScrollRect)
            {
                int dirOffsetH = 0;
                int dirOffsetV = 0;

                if (_slider.direction == Slider.Direction.TopToBottom) dirOffsetV = 1;
                if (_slider.direction == Slider.Direction.LeftToRight) dirOffsetH = 1;

                if (_horizontalSlider)
                {
                    _scrollRect.horizontalNormalizedPosition = Mathf.Clamp( Mathf.Abs(dirOffsetH-_slider.value), 0, 1);
                }
                else
                {
                    _scrollRect.verticalNormalizedPosition = Mathf.Clamp( Mathf.Abs(dirOffsetV-_slider.value), 0, 1);
                }
            }
        }
        /// <summary>
        /// The values are always sliders from left to right and bot to to. 
        /// We read in the values why we assum the slider values and them positions in 
        /// the scorll rect inverts the axis based on the slider directions. 
        /// We do not allow updates on the scroll rect becuse the value is read directly 
        /// from the normalized postiton of the scroll rect.
        /// </summary>
        /// <param name="value"></param>
        public void SetSliderValueWithoutUpdatingScrollRect(Vector2 value)
        {
            _updateScrollRect = false;
            if (!_slider.interactable)
            {
                // A non-interactable slider (content fits, in AUTO_DISABLE) is parked at 0 instead
                // of tracking the scroll position.
                _slider.value = 0;
            }
            else
            {
                int dirOffsetH = 0;
                int dirOffsetV = 0;

                if (_slider.direction == Slider.Direction.TopToBottom) dirOffsetV = 1;
                if (_slider.direction == Slider.Direction.LeftToRight) dirOffsetH = 1;

                // Applies the same axis flip as ChangeScrollRectPos, so both directions agree:
                // scroll 0.75 with a TopToBottom slider gives a value of 0.25.
                _slider.value = _horizontalSlider ? Mathf.Clamp(Mathf.Abs(dirOffsetH-value.x), 0, 1) : Mathf.Clamp( Mathf.Abs(dirOffsetV-value.y), 0, 1);
            }
           
            _updateScrollRect = true;
        }

        private void ShouldReactivate()
        {
           // AUTO_HIDE deactivates the slider's GameObject when content fits, while AUTO_DISABLE
           // keeps it shown but non-interactable; undefined enum values throw.
           switch (_scrollbarBehaviour)
           {
                case EScrollbarBehaviour.PERMANANENT_VISIBILITY:
                    if (!_slider.gameObject.activeSelf)
                    {
                        _slider.gameObject.SetActive(true);
                    }
                    break;
                case EScrollbarBehaviour.AUTO_HIDE:
                    if (_horizontalSlider)
                    {
                        _slider.gameObject.SetActive(HScrollingNeeded);
                    }
                    else
                    {
                        _slider.gameObject.SetActive(VScrollingNeeded);
                    }
                    break;
                case EScrollbarBehaviour.AUTO_DISABLE:
                    if (_horizontalSlider)
                    {
                        _slider.interactable = HScrollingNeeded;
                    }
                    else
                    {
                        _slider.interactable = VScrollingNeeded;
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void RefreshScrollBarVisibility()
        {
            _contentBounds = GetBounds();
            // The viewport rect is already in the viewport's local space, matching the space
            // GetBounds converts the content corners into.
            _viewBounds = new Bounds( _viewRect.rect.center, _viewRect.rect.size );
            ShouldReactivate();
        }
        private Bounds GetBounds()
        {
            if (_contentTransform == null)
            {
                // Without content the bounds are zero-sized, so during play neither axis counts as
                // needing scrolling.
                return new Bounds();
            }

            _contentTransform.GetWorldCorners(_corners);
            Matrix4x4 viewWorldToLocalMatrix = _viewRect.worldToLocalMatrix;
            return InternalGetBounds(_corners, ref viewWorldToLocalMatrix);
        }
        /// <summary>
        /// Converts the four world corners into viewport-local space and returns the axis-aligned
        /// box spanning their minimum and maximum.
        /// </summary>
        internal static Bounds InternalGetBounds(Vector3[] corners, ref Matrix4x4 viewWorldToLocalMatrix)
        {
            var vMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            var vMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);

            for (int j = 0; j < 4; j++)
            {
                Vector3 v = viewWorldToLocalMatrix.MultiplyPoint3x4(corners[j]);
                vMin = Vector3.Min(v, vMin);
                vMax = Vector3.Max(v, vMax);
            }

            // Starting from a zero-size box at vMin and encapsulating vMax yields exactly the
            // min–max box.
            var bounds = new Bounds(vMin, Vector3.zero);
            bounds.Encapsulate(vMax);
            return bounds;
        }
        
        /// <summary>
        /// Outside play mode both checks report true, so the slider stays shown and interactable
        /// while editing.
        /// </summary>
        private bool HScrollingNeeded =>
            !Application.isPlaying || _contentBounds.size.x > _viewBounds.size.x + UNITY_INTERNAL_DISASSEMBLED_CONST;
        private bool VScrollingNeeded =>
            !Application.isPlaying || _contentBounds.size.y > _viewBounds.size.y + UNITY_INTERNAL_DISASSEMBLED_CONST;
    }
}
