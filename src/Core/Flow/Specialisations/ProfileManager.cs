/*
 * Singleton that keeps a collection of player profiles in ProfileCollectionData, keyed by a player
 * id and an optional system id, and remembers one selected profile. Lookups, adds and removals all
 * go through GetProfile. A profile is therefore added only when none with the same pair of ids is
 * found, and removed only when one is found.
 */
using UnityEngine;
using RG.Core.Base;
using RG.Core.Data.Abstractions;
using RG.Core.Data.Specialisations;
using RG.Core.Flow.Abstractions;

namespace RG.Core.Flow.Specialisations
{

    public class ProfileManager : RGMonoBehaviourSingleton<ProfileManager>, IManager, IDataOwner<ProfileCollectionData>
    {
        #region Fields
        //references
        private ProfileData _currentProfile;

        //inspector
        #region IDataOwner
        [SerializeField]
        private ProfileCollectionData _data = null;
        #endregion
        #endregion

        public bool SelectProfile(string playerId, string systemId = null)
        {
            var profile = GetProfile(playerId, systemId);
            if(profile != null)
            {
                // A failed selection keeps the previously selected profile rather than clearing
                // it.
                _currentProfile = profile;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get profile by player ID and system ID.
        /// </summary>
        public ProfileData GetProfile(string playerId, string systemId = null)
        {
            // Matching, including what a null systemId matches, is left to ProfileCollectionData.
            return _data.GetProfile(playerId, systemId);
        }

        /// <summary>
        /// Adds new profile to collection.
        /// </summary>
        public bool AddProfile(ProfileData profile)
        {
            if (profile != null)
            {
                // Checked with the profile's own PlayerGameId and PlayerSystemId, so adding a
                // second profile for the same pair returns false, as does a null profile.
                var obj = GetProfile(profile.PlayerGameId, profile.PlayerSystemId);
                if (obj == null)
                {
                    return _data.AddProfile(profile);
                }                
            }

            return false;
        }

        /// <summary>
        /// Removes profile from current collectiuon.
        /// </summary>
        public bool RemoveProfile(string playerId, string systemId = null)
        {
            var profile = GetProfile(playerId, systemId);
            if (profile != null)
            {
                // Removing the selected profile does not clear CurrentProfile, which keeps its
                // reference.
                return _data.RemoveProfile(profile);
            }

            return false;
        }

        public void ResetData()
        {
            _data.ResetData();
        }

        #region Properties
        /// <summary>
        /// Get current profile.
        /// </summary>
        public ProfileData CurrentProfile
        {
            get { return _currentProfile; }
        }
        
        /// <summary>
        /// Get or set data owner
        /// </summary>
        public ProfileCollectionData Data
        {
            protected get
            { return _data; }
            set
            { _data = value; }
        }
        #endregion
    }
}
