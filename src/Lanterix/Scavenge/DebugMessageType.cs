/*
 * Severity of a debug message: Log, Warning or Error.
 */
namespace RG.Lanterix.Scavenge
{
	public enum DebugMessageType
	{
		Log,
		Warning,
		Error
	}
}
