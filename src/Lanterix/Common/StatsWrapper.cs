/*
 * Serializable keyed stat that carries an integer, an IsList flag and a string list.
 */
using System;
using System.Collections.Generic;

namespace RG.Lanterix.Common
{
    [Serializable]
    internal struct StatsWrapper
    {
        public string Key;
        public int Value;
        public bool IsList;
        public List<string> List;
    }
}
