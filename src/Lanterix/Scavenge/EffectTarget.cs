/*
 * Selects what an effect applies to: Action, Actor or Target.
 */
using System;

namespace RG.Lanterix.Scavenge
{
    public enum EffectTarget
    {
        Action,
        Actor,
        Target
    }
}
