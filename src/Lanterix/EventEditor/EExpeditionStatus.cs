/*
 * Expedition status values: NONE by default, then BEGIN and END.
 */
namespace RG.Lanterix.EventEditor
{
    public enum EExpeditionStatus
    {
        NONE,
        BEGIN,
        END
    }
}
