/*
 * Event states. NONE is the zero default, followed by ACTIVE, DISCARDED and JUNKED.
 */
namespace RG.Lanterix.EventEditor
{

    public enum EEventState
    {
        NONE,
        ACTIVE,
        DISCARDED,
        JUNKED
    }
}
