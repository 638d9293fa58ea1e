/*
 * Serializable tag for value kinds: INT, FLOAT, STRING, BOOL, plus CHARACTER, ITEM and STATUS.
 */
using System;

namespace RG.Lanterix.EventEditor
{
    [Serializable]
    public enum EValueType
    {
        INT,
        FLOAT,
        STRING,
        BOOL,
        CHARACTER,
        ITEM,
        STATUS
    }
}
