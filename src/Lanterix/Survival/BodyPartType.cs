/*
 * Defines a designer-created asset that describes one body part type by an id, a display name and
 * two flags. Identity depends on the id alone, so two assets with equal ids compare equal through
 * Is and Equals.
 */
using RG.Core.Base;
using System;
using UnityEngine;

namespace RG.Lanterix.Survival
{
	[Serializable]
	[CreateAssetMenu(menuName = "60 Lanterix!/Characters/New Body Part Type", fileName = "New Body Part Type")]
	public class BodyPartType : RGScriptableObject
	{
		[SerializeField]
		private string _id = string.Empty;
		[SerializeField]
		private string _name = string.Empty;
		[SerializeField]
		private bool _isMandatory = false;
		[SerializeField]
		private bool _multipleActiveAllowed = false;

        #region Properties

        public string Id {
	        get { return _id; }
        }
        
        public string Name {
	        get { return _name; }
        }
        public bool IsMandatory {
	        get { return _isMandatory; }
        }
        public bool MultipleActiveAllowed {
	        get { return _multipleActiveAllowed; }
        }
        
        #endregion
		
        public bool Is(string id)
		{
			// string.Equals is ordinal and case-sensitive, and a null argument gives false.
			return Id.Equals(id);
		}
        
        public bool Equals(BodyPartType other)
        {
	        // Reads other's field directly, so other must not be null.
	        return Id.Equals(other._id);
        }
    }
}
