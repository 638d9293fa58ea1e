/*
 * Attitude values: NEUTRAL (the zero default), NEGATIVE or POSITIVE.
 */
namespace RG.Lanterix.Survival
{
	public enum AttitudeTowardsPersonalityProfile
	{
		NEUTRAL,
		NEGATIVE,
		POSITIVE
	}
}
