/*
 * Asset that holds the list of expedition threats and offers a lookup by id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    [CreateAssetMenu(menuName = "60 Lanterix!/New Threats List", fileName = "New Threats List")]
    public class ThreatsList : ScriptableObject
    {
        #region SERIALIZED_PROPERTIES

        [SerializeField]
        private List<ExpeditionThreat> _expeditionThreats = new List<ExpeditionThreat>();

        #endregion
        
        #region PROPERTIES

        public List<ExpeditionThreat> ExpeditionThreats => _expeditionThreats;

        #endregion
        
        #region PUBLIC_METHODS

        /// <summary>
        /// Linear search on each threat's StaticData.Id. It returns the first match, or null when
        /// no threat has that id.
        /// </summary>
        public ExpeditionThreat GetExpeditionThreatOfId(string id)
        {
            for (var i = 0; i < _expeditionThreats.Count; i++)
            {
                if (_expeditionThreats[i].StaticData.Id.Equals(id)) return _expeditionThreats[i];
            }

            return null;
        }
        #endregion
    }
}
