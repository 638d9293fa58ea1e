/*
 * Serializable expedition snapshot: status, length, current phase, and whether the event ran and
 * whether it succeeded.
 */
using System;

namespace RG.Lanterix.EventEditor
{
    [Serializable]
    internal struct ExpeditionCurrentStateWrapper {
        public EExpeditionStatus CurrentState;
        public int ExpeditionLength;
        public ELanterixEventPhase CurrentPhase;
        public bool WasEventExecuted;
        public bool WasEventSuccessful;
    }
}
