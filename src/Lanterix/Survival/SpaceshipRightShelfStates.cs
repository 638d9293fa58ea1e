/*
 * Right shelf state: CLOSED (the default) or OPENED.
 */
namespace RG.Lanterix.Survival
{
	public enum SpaceshipRightShelfStates
	{
		CLOSED,
		OPENED
	}
}
