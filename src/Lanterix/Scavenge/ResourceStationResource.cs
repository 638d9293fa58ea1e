/*
 * Serializable pair of a world-space text label for an amount and the sprite that shows its icon.
 */
using System;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{
	[Serializable]
	public class ResourceStationResource
	{
		public TMPro.TextMeshPro amount;
		public SpriteRenderer icon;
	}
}
