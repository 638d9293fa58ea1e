/*
 * Deck states: NONE (the default), ACTIVATED or DEACTIVATED.
 */
namespace RG.Lanterix.Survival
{
	public enum DeckState
	{
		NONE,
		ACTIVATED,
		DEACTIVATED
	}
}
