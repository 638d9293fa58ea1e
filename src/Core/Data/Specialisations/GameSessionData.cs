/*
 * Keeps a game session's runtime state: the current PlaySession, null until set, and its
 * DualDictionary of values.
 */
using RG.Core.Data.DataTypes;
using RG.Core.Flow.Specialisations;

namespace RG.Core.Data.Specialisations
{
    /// <summary>
    /// The current play session of a GameSession and the game session's values.
    /// </summary>
    public class GameSessionData : DataObject
    {
        #region Fields
        private PlaySession _currentPlaySession;
        private DualDictionary _values = new DualDictionary();
        #endregion

        /// <summary>
        /// Replaces the values object instead of clearing it, so a reference read from Values
        /// earlier keeps the old one.
        /// </summary>
        public override void ResetData()
        {
            _currentPlaySession = null;
            _values = new DualDictionary();
        }

        #region Properties
        public PlaySession CurrentPlaySession
        {
            get { return _currentPlaySession; }
            set { _currentPlaySession = value; }
        }

        public DualDictionary Values
        {
            get { return _values; }
        }
        #endregion
    }
}
