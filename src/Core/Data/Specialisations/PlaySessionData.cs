/*
 * Keeps a play session's runtime state: the current SceneSession, null until set, and its
 * DualDictionary of values.
 */
using RG.Core.Data.DataTypes;
using RG.Core.Flow.Specialisations;

namespace RG.Core.Data.Specialisations
{
    /// <summary>
    /// The current scene session of a PlaySession and the play session's values.
    /// </summary>
    public class PlaySessionData : DataObject
    {
        #region Fields
        private SceneSession _currentSceneSession;
        private DualDictionary _values = new DualDictionary();
        #endregion

        /// <summary>
        /// After a reset there is no current scene session, and Values returns a new object;
        /// references read before it keep the old one.
        /// </summary>
        public override void ResetData()
        {
            _currentSceneSession = null;
            _values = new DualDictionary();
        }

        #region Properties
        public SceneSession CurrentSceneSession
        {
            get { return _currentSceneSession; }
            set { _currentSceneSession = value; }
        }

        public DualDictionary Values
        {
            get { return _values; }
        }
        #endregion
    }
}
