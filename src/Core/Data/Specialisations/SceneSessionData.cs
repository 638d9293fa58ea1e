/*
 * Keeps a scene session's values, the DualDictionary that ResetData replaces.
 */
using RG.Core.Data.DataTypes;

namespace RG.Core.Data.Specialisations
{
    /// <summary>
    /// The values of a SceneSession.
    /// </summary>
    public class SceneSessionData : DataObject
    {
        #region Fields
        private DualDictionary _values = new DualDictionary();
        #endregion

        /// <summary>
        /// Swaps in a new object; a Values reference read earlier still points at the old one.
        /// </summary>
        public override void ResetData()
        {
            _values = new DualDictionary();
        }

        #region Properties
        public DualDictionary Values
        {
            get { return _values; }
        }
        #endregion
    }
}
