/*
 * Menu game modes with explicit values 10, 20 and 30. default(EGameModes) is 0, which matches no
 * member.
 */
namespace RG.Lanterix.Menu
{
	public enum EGameModes{
	Classic = 10,
	Survival = 20,
	Tutorial = 30
	}
}
