/*
 * Spaceship item visibility: VISIBLE (the default) or HIDDEN.
 */
namespace RG.Lanterix.Survival
{
	public enum SpaceshipItemState
	{
		VISIBLE,
		HIDDEN
	}
}
