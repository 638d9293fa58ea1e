/*
 * Serializable pair of a goal string and its order number.
 */
using System;

namespace RG.Lanterix.Common
{
	[Serializable]
	internal struct GoalWrapper
	{
		public string Goal;
		public int Order;
	}

}
