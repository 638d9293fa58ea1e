using UnityEngine;

namespace RG.Core.Base
{
    /// <summary>
    /// Serializable range of floats between a minimum and a maximum.
    /// </summary>
    [System.Serializable]
    public struct SRange
    {
        [SerializeField]
        private float _min;
        [SerializeField]
        private float _max;

        /// <summary>
        /// Inclusive counts both ends as inside; otherwise only values strictly between them are.
        /// </summary>
        public bool Contains(float value, bool inclusive)
        {
            return inclusive ? (value >= _min && value <= _max) : (value > _min && value < _max);
        }
    }
}
