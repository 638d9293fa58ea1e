/*
 * Object lifecycle events and 3D/2D trigger events, with None set to zero.
 */
namespace FMODUnity
{
    public enum LoaderGameEvent
    {
        None = 0,
        ObjectStart,
        ObjectDestroy,
        TriggerEnter,
        TriggerExit,
        TriggerEnter2D,
        TriggerExit2D,
    }
}
