using UnityEngine;

namespace RG.Core.Base
{
    /// <summary>
    /// Base asset of the studio's scripts, identified by a Guid that starts with its GuidPrefix.
    /// </summary>
    public class RGScriptableObject : ScriptableObject
    {
        #region Fields
        [SerializeField]
        private string _guid = string.Empty;
        #endregion

        /// <summary>
        /// Engine message on destruction; subclasses release here what they registered.
        /// </summary>
        protected virtual void OnDestroy() { }

        #region Properties
        /// <summary>
        /// The serialized id; an asset that has none gets GuidPrefix, '_' and a new GUID on first read.
        /// </summary>
        public string Guid
        {
            get
            {
                if (string.IsNullOrEmpty(_guid))
                {
                    _guid = GuidPrefix + "_" + System.Guid.NewGuid().ToString("N");
                }

                return _guid;
            }
        }

        public virtual string GuidPrefix
        {
            get { return GetType().Name; }
        }
        #endregion
    }
}
