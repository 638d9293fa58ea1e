/*
 * Shows an event image and places it by setting the child alignment of a horizontal layout group.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Survival
{
    public class SpriteContent : EventContent
    {
        [SerializeField] private HorizontalLayoutGroup _horizontalLayoutGroup;

        [SerializeField] private Image _image;

        /// <summary>
        /// LEFT, CENTER and RIGHT map to the middle-row anchors. Any other value, such as a cast
        /// integer, throws ArgumentOutOfRangeException after the sprite has already been assigned.
        /// </summary>
        public void SetSprite(Sprite sprite, EventContentData.ESpriteAlign align)
        {
            _image.sprite = sprite;

            switch (align)
            {
                case EventContentData.ESpriteAlign.LEFT:
                    _horizontalLayoutGroup.childAlignment = TextAnchor.MiddleLeft;
                    break;
                case EventContentData.ESpriteAlign.CENTER:
                    _horizontalLayoutGroup.childAlignment = TextAnchor.MiddleCenter;
                    break;
                case EventContentData.ESpriteAlign.RIGHT:
                    _horizontalLayoutGroup.childAlignment = TextAnchor.MiddleRight;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(align), align, null);
            }
        }
    }
}
