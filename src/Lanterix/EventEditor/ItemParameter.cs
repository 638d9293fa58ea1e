using System;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Serializable]
    public class ItemParameter
    {
        /// <summary>
        /// Name of the parameter
        /// </summary>
        [Tooltip("Name of the parameter")]
        public string Name;
        
        /// <summary>
        /// Item-type parameter value
        /// </summary>
        [Tooltip("Item-type parameter value")]
        public IItem Item;
    }
}
