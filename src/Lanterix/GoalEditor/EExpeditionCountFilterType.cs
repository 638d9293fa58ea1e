/*
 * Serializable filter for counting expeditions: all of them, the successful ones, or the failed
 * ones.
 */
using System;

namespace RG.Lanterix.GoalEditor
{
	[Serializable]
	public enum EExpeditionCountFilterType
	{
		ALL,
		SUCCESSFUL,
		FAILED
	}
}
