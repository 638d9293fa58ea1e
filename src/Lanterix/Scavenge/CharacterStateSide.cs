/*
 * Side a character faces: Front, Side or Back. Front is the default.
 */
namespace RG.Lanterix.Scavenge
{
	public enum CharacterStateSide
	{
		Front,
		Side,
		Back
	}
}
