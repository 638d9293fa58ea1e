/*
 * A medal and the minimum count of it that Mission.IsUnlocked requires.
 */
using System;

namespace RG.Lanterix.Survival
{
    [Serializable]
    public class MedalRequirement
    {
        public Medal Medal;
        public int Number;
    }
}
