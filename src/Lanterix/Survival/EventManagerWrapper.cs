/*
 * Serializable event history: a list of day records plus a report count.
 */
using System;
using System.Collections.Generic;

namespace RG.Lanterix.Survival
{
	[Serializable]
	internal struct EventManagerWrapper
	{
		public List<DayEventContentListWrapper> List;
		public int ReportCount;
	}
}
