using UnityEngine;

namespace RG.Core.Data
{
    /// <summary>
    /// Base of the data layer: an asset an IDataOwner is handed, whose runtime state can be reset.
    /// </summary>
    public abstract class DataObject : ScriptableObject
    {
        /// <summary>
        /// Returns the runtime state to its start; data with no runtime state keeps this empty default.
        /// </summary>
        public virtual void ResetData() { }
    }
}
