/*
 * Character states: IDLE, RUN and CATCH. IDLE is the zero default.
 */
namespace RG.Lanterix.Scavenge
{
    public enum CharacterState
    {
        IDLE,
        RUN,
        CATCH
    }
}
