/*
 * How a float is given: a single Value, a Range or a Curve.
 */
using System;

namespace RG.Lanterix.Scavenge
{
    public enum FloatType
    {
        Value,
        Range,
        Curve
    }
}
