/*
 * Serializable struct that stores only the current event phase.
 */
using System;

namespace RG.Lanterix.EventEditor
{
    [Serializable]
    internal struct StandardEventStatusCurrentWrapper
    {
        public ELanterixEventPhase CurrentPhase;
    }
}
