/*
 * Serializable struct that stores one deck's current DeckState.
 */
using System;

namespace RG.Lanterix.Survival
{
    [Serializable]
    internal struct DeckCurrentStateWrapper
    {
        public DeckState CurrentState;
    }
}
