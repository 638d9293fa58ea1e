/*
 * Scheduler snapshot: the current day number and the list of scheduled days.
 */
using System.Collections.Generic;

namespace RG.Lanterix.Survival
{
	internal struct SchedulerWrapper
	{
		public int CurrentDayNumber;
		public List<ScheduledDayWrapper> Days;
	}
}
