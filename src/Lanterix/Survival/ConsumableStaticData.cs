/*
 * Holds a consumable's author-set configuration, read through getters only: starting amount,
 * optional cap, consume ratio, status lists and per-level influences.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    /// <summary>
    /// Data from this object is constant, and does not change when object is serialized / deserialized
    /// </summary>
    [Serializable]
    public class ConsumableStaticData : IItemStaticData
    {
        /// <summary>
        /// Starting amount that InitializeWithDefaultData copies into the runtime data.
        /// </summary>
        [SerializeField]
        private float _amount;
        /// <summary>
        /// Gates whether MaxAmount caps Add; when off, the amount is uncapped.
        /// </summary>
        [SerializeField]
        private bool _useMaxAmount;
        [SerializeField]
        private float _maxAmount;
        [SerializeField]
        private List<CharacterStatus> _addStatuses;
        [SerializeField]
        private List<CharacterStatus> _removeStatuses;
        /// <summary>
        /// Amount that each Use call removes.
        /// </summary>
        [SerializeField]
        private float _consumeRatio = 1.0f;
        /// <summary>
        /// One entry per level, looked up at index Level minus 1.
        /// </summary>
        [SerializeField]
        private List<InfluencesList> _influencesLevel = new List<InfluencesList>();

        //------------------ PROPERTIES ------------------//

        public List<InfluencesList> InfluencesLevel { get { return _influencesLevel; } }
        public float Amount { get { return _amount; } }
        public float ConsumeRatio { get { return _consumeRatio; } }
        public bool UseMaxAmount { get { return _useMaxAmount; } }
        public float MaxAmount { get { return _maxAmount; } }
        public List<CharacterStatus> AddStatuses { get { return _addStatuses; } }
        public List<CharacterStatus> RemoveStatuses { get { return _removeStatuses; } }
    }
}
