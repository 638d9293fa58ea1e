/*
 * Serializable deck state plus a flag for whether the deck is on hold.
 */
using System;

namespace RG.Lanterix.Survival
{
    [Serializable]
    internal struct CharacterDeckCurrentStateWrapper
    {
        public DeckState CurrentState;
        public bool IsOnHold;
    }
}
