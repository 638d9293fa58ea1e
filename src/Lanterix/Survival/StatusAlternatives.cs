/*
 * Serializable list of alternative CharacterStatus values.
 */
using System;
using System.Collections.Generic;

namespace RG.Lanterix.Survival
{
    [Serializable]
    public struct StatusAlternatives
    {
        public List<CharacterStatus> Alternatives;
    }
}
