/*
 * Destination snapshot: enabled and visited flags, plus threat and item lists.
 */
using System.Collections.Generic;

namespace RG.Lanterix.Survival
{
	internal struct ExpeditionDestinationWrapper
	{
		public bool Enabled;
		public bool Visited;
		public List<string> Threats;
		public List<string> Items;
	}
}
