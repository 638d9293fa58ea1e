/*
 * Serializable event parameter: its name and the ID of the bound object.
 */
using System;

namespace RG.Lanterix.Survival
{
    [Serializable]
    public struct EventParameterWrapper
    {
        public string Name;
        public string ObjectID;
    }
}
