/*
 * Serializable data holders: SpaceDoorGroup bundles doors that ShipModule damages or resets
 * together, and ShipModulesDatabase lists the left and right module scenes to pick from.
 */
using System;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
	[Serializable]
	public class SpaceDoorGroup
	{
		public SpaceDoors[] doors;
		[NonSerialized]
		public bool available = true;
		public string GroupName = string.Empty;
	}

	[CreateAssetMenu(fileName = "ShipModulesDatabase", menuName = "Scavenge/Ship Modules Database")]
	public class ShipModulesDatabase : ScriptableObject
	{
		public SceneField[] Left;
		public SceneField[] Right;
	}
}
