using System.Collections.Generic;
using UnityEngine;

namespace RG.Core.Data.Specialisations
{
    /// <summary>
    /// The players' profiles.
    /// </summary>
    public class ProfileCollectionData : DataObject
    {
        #region Fields
        [SerializeField]
        private List<ProfileData> _profiles = new List<ProfileData>();
        #endregion

        /// <summary>
        /// The first profile of the player; a null systemId matches a profile of any system.
        /// </summary>
        public ProfileData GetProfile(string playerId, string systemId)
        {
            return _profiles.Find(p => p.PlayerGameId == playerId && (systemId == null || p.PlayerSystemId == systemId));
        }

        /// <summary>
        /// Refuses null and a profile already held.
        /// </summary>
        public bool AddProfile(ProfileData profile)
        {
            if (profile == null || _profiles.Contains(profile))
            {
                return false;
            }

            _profiles.Add(profile);
            return true;
        }

        public bool RemoveProfile(ProfileData profile)
        {
            return _profiles.Remove(profile);
        }

        public override void ResetData()
        {
            _profiles.Clear();
        }
    }
}
