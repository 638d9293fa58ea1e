/*
 * Tutorial task events: None, Started and Finished.
 */
namespace RG.Lanterix.Scavenge
{
    public enum TutorialTaskEvents {
        None,
		Started,
		Finished
    }
}
