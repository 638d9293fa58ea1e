/*
 * Serializable snapshot of goals split into active, achieved and failed lists, plus a counter and
 * a glow flag.
 */
using System;
using System.Collections.Generic;

namespace RG.Lanterix.Common
{
	
	[Serializable]
	internal struct GoalManagerWrapper
	{
		
		public List<GoalWrapper> ActiveGoals;
		public List<GoalWrapper> AchievedGoals;
		public List<GoalWrapper> FailedGoals;
		public int Counter;
		public bool ShouldGlow;
	}
	
}
