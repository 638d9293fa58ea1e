/*
 * Event phases in declared order, from NONE through READY, PREPARE, ACTION and REPORT to FINISHED.
 */
namespace RG.Lanterix.EventEditor
{
    public enum ELanterixEventPhase
    {
        NONE,
        READY, 
        PREPARE,
        ACTION,
        REPORT,
        FINISHED
    }
}
