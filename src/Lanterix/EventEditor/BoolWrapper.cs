/*
 * Serializable struct that wraps a single bool value.
 */
using System;

namespace RG.Lanterix.EventEditor
{
    [Serializable]
    internal struct BoolWrapper
    {
        public bool Value;
    }
}
