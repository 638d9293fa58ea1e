/*
 * Top-level game states in declared order: Menu, Scavenge, Survival.
 */
namespace RG.Lanterix.Common
{
	public enum EGameState
	{
		Menu,
		Scavenge,
		Survival
	}
}
