/*
 * Recorder modes: Recording, Paused or PreProcessing.
 */
namespace Moments
{
    public enum RecorderState
    {
        Recording,
        Paused,
        PreProcessing
    }
}
