/*
 * Serializable expedition entry: destination, assigned character and an item list.
 */
using System;
using System.Collections.Generic;

namespace RG.Lanterix.Survival
{
    [Serializable]
    internal struct ExpeditionDataWrapper
    {
        public string Destination;
        public string Character;
        public List<string> Items;
    }
}
