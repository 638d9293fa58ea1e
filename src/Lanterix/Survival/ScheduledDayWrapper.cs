/*
 * Serializable plan for one day: day number, force and ignore-condition flags, one survival event,
 * and lists of expedition, report and system events.
 */
using System;
using System.Collections.Generic;

namespace RG.Lanterix.Survival
{
	[Serializable]
	public struct ScheduledDayWrapper
	{
		public int Day;
		public bool ForceSchedule;
		public bool IgnoreCondition;
		public ScheduleEventWrapper SurvivalEvent;
		public List<ScheduleEventWrapper> ExpeditionEvent;
		public List<ScheduleEventWrapper> ReportEvent;
		public List<ScheduleEventWrapper> SystemEvent;
	}
}
