// Stand-in for UnityEngine.UI's ScrollRect, layout groups and ContentSizeFitter: they keep their settings; no layout is computed.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public RectTransform viewport;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        /// <summary>
        /// Held as a plain value here; Unity's ScrollRect derives it from where the content sits in
        /// the viewport.
        /// </summary>
        Vector2 _normalizedPosition;

        /// <summary>A change fires onValueChanged.</summary>
        public Vector2 normalizedPosition
        {
            get => _normalizedPosition;
            set
            {
                if (_normalizedPosition == value) return;
                _normalizedPosition = value;
                onValueChanged.Invoke(value);
            }
        }

        public float horizontalNormalizedPosition
        {
            get => _normalizedPosition.x;
            set => normalizedPosition = new Vector2(value, _normalizedPosition.y);
        }

        public float verticalNormalizedPosition
        {
            get => _normalizedPosition.y;
            set => normalizedPosition = new Vector2(_normalizedPosition.x, value);
        }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public TextAnchor childAlignment;
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup { }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class ContentSizeFitter : UIBehaviour { }
}
