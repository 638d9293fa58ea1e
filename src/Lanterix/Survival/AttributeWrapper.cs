/*
 * Serializable pair of an attribute ID and its float value.
 */
using System;

namespace RG.Lanterix.Survival
{
	[Serializable]
	internal struct AttributeWrapper
	{
		public string ID;
		public float Value;
	}
}
