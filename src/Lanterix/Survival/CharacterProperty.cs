/*
 * Base asset for character properties such as needs and statuses, holding a localized name, a
 * description and an icon. Id, Is, Equals and GetHashCode all rest on the inherited Guid, so two
 * instances with the same Guid compare equal and hash alike.
 */
using I2.Loc;
using RG.Lanterix.Common;
using RG.Core.Base;
using System;
using UnityEngine;

namespace RG.Lanterix.Survival
{
	[System.Serializable]
	public abstract class CharacterProperty : RGScriptableObject
	{
        [SerializeField]
        private LocalizedString _name;

        [SerializeField]
        private LocalizedString _description;

        [SerializeField]
        private Sprite _icon;

        [HideInInspector]
        [SerializeField]
        private string _id = string.Empty;

        public string Id { get { return Guid; } }
        public LocalizedString Name { get { return _name; } }
        public LocalizedString Description { get { return _description; } }
        public Sprite Icon
        {
            get
            {
                // A sprite that ContentManager finds under the serialized icon's name takes
                // precedence; the serialized icon is the fallback.
                Sprite sprite = ContentManager.GetSprite(_icon.name);
                if (sprite != null)
                {
                    return sprite;
                }
                else
                {
                    return _icon;
                }
            }
        }

        public bool Is(string id) { return Id.Equals(id); }

        public override bool Equals(object other)
        {
            if (other is CharacterProperty property)
            {
                return Guid.Equals(property.Guid);
            }
            return false;
        }

        public override int GetHashCode()
        {
            return Guid.GetHashCode();
        }
	}
}
