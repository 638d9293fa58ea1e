/*
 * Resource IDs and resource amounts, held in two separate lists.
 */
using System.Collections.Generic;

namespace RG.Lanterix.Survival
{
	internal struct PlayerResourceWrapper
	{
		public List<string> ResourceID;
		public List<int> ResourceAmount;
	}
}
