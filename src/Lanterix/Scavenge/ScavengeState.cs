/*
 * Scavenge phases in order from Loading to Summary, with Tutorial declared last.
 */
namespace RG.Lanterix.Scavenge
{
	public enum ScavengeState
    {
        Loading,
        Intro,
        Exploration,
        Hunt,
        Outro,
        Summary,
		Tutorial
    }
}
