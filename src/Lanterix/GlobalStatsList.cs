/*
 * Asset listing the counter names (Variables) and list-stat names (List) that GlobalStats builds
 * empty on initialization.
 */
using System.Collections.Generic;
using RG.Core.Base;
using UnityEngine;

namespace RG.Lanterix {
	[CreateAssetMenu(fileName = "New Global Variables", menuName = "60 Lanterix!/Stats/New Global Stats")]
	public class GlobalStatsList : RGScriptableObject {
		
		[SerializeField] private List<string> _variables;
		[SerializeField] private List<string> _list;

		public List<string> Variables => _variables;
		
		public List<string> List => _list;
		
	}
}
