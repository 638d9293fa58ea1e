using UnityEngine;

namespace RG.Core.Data.Specialisations
{
    /// <summary>
    /// A player's profile: the player's id in the game and on the system (platform) account.
    /// </summary>
    [System.Serializable]
    public class ProfileData
    {
        #region Fields
        [SerializeField]
        private string _playerGameId;
        [SerializeField]
        private string _playerSystemId;
        #endregion

        #region Properties
        public string PlayerGameId
        {
            get { return _playerGameId; }
        }

        public string PlayerSystemId
        {
            get { return _playerSystemId; }
        }
        #endregion
    }
}
