/*
 * Serializable struct that holds one LocalizedString term.
 */
using System;
using I2.Loc;

namespace RG.Lanterix.Common
{
    [Serializable]
    internal struct LocalizedStringWrapper
    {
        public LocalizedString Term;
    }
}
