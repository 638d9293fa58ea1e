/*
 * Holds the state of a simple ship system that changes at runtime and is saved. SimpleSystem
 * writes it to JSON and reads it back whole.
 */
using UnityEngine;

namespace RG.Lanterix.Survival
{
    [System.Serializable]
    public class RuntimeSimpleData
    {
        [SerializeField] private bool _isActive;
        /// <summary>
        /// Levels start at 1, matching ResetData in SimpleSystem.
        /// </summary>
        [SerializeField] private int _systemLevel = 1;

        public int SystemLevel
        {
            get { return _systemLevel; }
            set { _systemLevel = value; }
        }

        public bool IsActive
        {
            get { return _isActive; }
            set { _isActive = value; }
        }
    }
}
