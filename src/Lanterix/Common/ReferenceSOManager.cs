/*
 * Scene component that keeps serialized references to scriptable objects; it has no behaviour of
 * its own.
 */
using System.Collections.Generic;
using RG.Core.Base;
using UnityEngine;
using UnityEngine.Serialization;

namespace RG.Lanterix.Common {
	public class ReferenceSOManager : MonoBehaviour {
		
		[SerializeField] private List<RGScriptableObject> _referenceList = new List<RGScriptableObject>();
		
	}
}
