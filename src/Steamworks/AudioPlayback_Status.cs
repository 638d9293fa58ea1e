/*
 * Enumerates Steam audio playback states, numbered 0 to 3 in declaration order.
 */
namespace Steamworks
{
	public enum AudioPlayback_Status
	{
		AudioPlayback_Undefined,
		AudioPlayback_Playing,
		AudioPlayback_Paused,
		AudioPlayback_Idle
	}
}
