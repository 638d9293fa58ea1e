/*
 * Serializable struct that wraps a single string value.
 */
using System;

namespace RG.Lanterix.Common
{
	[Serializable]
	internal struct StringWrapper
	{
		public string Value;
	}
}
