using System;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Serializable]
    public class CharacterParameter
    {
        /// <summary>
        /// Name of the parameter
        /// </summary>
        [Tooltip("Name of the parameter")]
        public string Name;
        
        /// <summary>
        /// Character-type parameter value
        /// </summary>
        [Tooltip("Character-type parameter value")]
        public Character Character;
    }
}
