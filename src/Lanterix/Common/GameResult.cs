/*
 * Game outcome values. SURVIVED is the zero default.
 */
namespace RG.Lanterix.Common
{
	public enum GameResult
	{
		SURVIVED,
		PERISHED,
		NEUTRAL
	}
}
