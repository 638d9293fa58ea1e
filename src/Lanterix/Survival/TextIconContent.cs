/*
 * Shows an icon with an optional signed amount for a resource or item change, or an item icon
 * alone for a damaged or undamaged item. The public overloads pick the icon (the resource icon,
 * the item journal icon, or the damaged icon for a damaged Item) and pass it to one of two private
 * setters. Those setters write the fields that the getters expose and decide whether the object is
 * shown.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Survival
{
    public class TextIconContent : EventContent
    {
        public EventContentData.ETextIconContentType Type => _type;

        public float Amount => _amount;

        public Resource Resource => _resource;

        public IItem Item => _item;

        public void SetTextAndIcon(EventContentData.ETextIconContentType type, float amount, Resource resource)
        {
            _resource = resource;
            SetTextAndIcon(type, amount, resource.Icon);
        }

        public void SetTextAndIcon(EventContentData.ETextIconContentType type, float amount, IItem iItem)
        {
            _item = iItem;
            SetTextAndIcon(type, amount, iItem.BaseStaticData.IconJournal);
        }

        public void SetTextAndIcon(bool damaged, IItem iItem)
        {
            // Only an Item has a damaged icon, so other IItem types keep the journal icon even
            // when damaged.
            Item castedItem = iItem as Item;
            Sprite icon = iItem.BaseStaticData.IconJournal;
            
            if (castedItem != null && damaged)
            {
                icon = castedItem.StaticData.DamagedIcon;
            }
            SetTextAndIcon(damaged, icon);
        }

        /// <summary>
        /// The damaged form hides the label, resets the type to NONE and always shows the object.
        /// </summary>
        private void SetTextAndIcon(bool damaged, Sprite icon)
        {
            _iconImage.sprite = icon;
            _type = EventContentData.ETextIconContentType.NONE;
            _damaged = damaged;
            _textMeshPro.gameObject.SetActive(false);
            gameObject.SetActive(true);
        }

        private void SetTextAndIcon(EventContentData.ETextIconContentType type, float amount, Sprite icon)
        {
            _iconImage.sprite = icon;
            _type = type;
            _amount = amount;

            string text;
            switch (type)
            {
                case EventContentData.ETextIconContentType.NONE:
                    text = string.Empty;
                    break;
                case EventContentData.ETextIconContentType.ADDITION:
                    text = "+";
                    break;
                case EventContentData.ETextIconContentType.SUBTRACTION:
                    text = "-";
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }

            // The amount is left out when it is within 0.001 of 1. Examples: ADDITION with 3 gives
            // "+3", ADDITION with 1 gives "+", NONE with 1 gives an empty label.
            _textMeshPro.text = string.Format("{0}{1}", text, Math.Abs(amount - 1) > 0.001
                ? amount.ToString()
                : string.Empty);

            // An amount within 0.001 of zero hides the whole object.
            gameObject.SetActive(Math.Abs(amount) > 0.001f);
        }

        [SerializeField] private Image _iconImage;

        [SerializeField] private TextMeshProUGUI _textMeshPro;

        [SerializeField] private EventContentData.ETextIconContentType _type;

        [SerializeField] private float _amount;

        [SerializeField] private bool _damaged;

        [SerializeField] private Resource _resource;

        [SerializeField] private IItem _item;
    }
}
