/*
 * Serializable struct that wraps a single float value.
 */
using System;

namespace RG.Lanterix.EventEditor
{
    [Serializable]
    internal struct FloatWrapper
    {
        public float Value;
    }
}
