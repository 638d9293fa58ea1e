/*
 * Serializable struct that wraps a single int value.
 */
using System;

namespace RG.Lanterix.EventEditor
{
    [Serializable]
    internal struct IntWrapper
    {
        public int Value;
    }
}
