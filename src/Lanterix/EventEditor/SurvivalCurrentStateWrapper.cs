/*
 * Serializable survival event snapshot: event state, current phase, and flags for whether the
 * event executed and succeeded.
 */
using System;

namespace RG.Lanterix.EventEditor
{
    [Serializable]
    internal struct SurvivalCurrentStateWrapper
    {
        public bool WasEventExecute;
        public EEventState CurrentState;
        public ELanterixEventPhase CurrentPhase;
        public bool WasEventSuccessful;
    }
}
