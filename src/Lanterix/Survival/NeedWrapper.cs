/*
 * Serializable need snapshot: its status enum and current float value.
 */
using System;

namespace RG.Lanterix.Survival
{
    [Serializable]
    internal struct NeedWrapper
    {
        public CharacterNeedParameters.ECharacterNeedStatus NeedStatus;
        public float Value;
    }
}
