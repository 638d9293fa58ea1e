/*
 * Lifecycle events, each a distinct single bit from 0x01 to 0x20, with None as 0.
 */
namespace RG.Lanterix.Scavenge
{
    public enum GameObjectEvents
    {
        None = 0x000000,
        Started = 0x0000001,
        Enabled = 0x0000002,
        Disabled = 0x0000004,
        Destroyed = 0x0000008,
        Awaken = 0x0000010,
        StartedOrEnabled = 0x0000020
    }
}
