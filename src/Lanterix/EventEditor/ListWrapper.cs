/*
 * Serializable struct that wraps a list of Object values.
 */
using System;
using System.Collections.Generic;

namespace RG.Lanterix.EventEditor
{
    [Serializable]
    internal struct ListWrapper
    {
        public List<Object> Value;
    }
}
