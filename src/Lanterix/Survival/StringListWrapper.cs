/*
 * Struct that wraps a list of strings.
 */
using System.Collections.Generic;

namespace RG.Lanterix.Survival
{
	internal struct StringListWrapper
	{
		public List<string> List;
	}
}
