/*
 * Level-based remedy item whose runtime data is the plain shared IItemRuntimeData, without
 * durability. Using the remedy makes it unavailable. Each level maps to a list of need influences
 * read at Level - 1. Saving goes through protected virtual helpers, so subclasses can change what
 * is written while the ISaveable methods stay fixed.
 */
using RG.Core.SaveSystem;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    [CreateAssetMenu(menuName = "60 Lanterix!/Crafting/New Remedium", fileName = "New Remedium")]
    public class Remedium : IItem, ISaveable
    {
        [SerializeField]
        private RemediumStaticData _staticData;
        [SerializeField]
        private IItemRuntimeData _runtimeData;

        private string _id;
        public virtual RemediumStaticData StaticData
        {
            get { return _staticData; }
        }

        public virtual IItemRuntimeData RuntimeData
        {
            get { return _runtimeData; }
        }

        public override IItemStaticData BaseStaticData
        {
            get { return _staticData; }
        }

        public override IItemRuntimeData BaseRuntimeData
        {
            get { return _runtimeData; }
        }

        public override void CreateNewRuntimeData()
        {
            _runtimeData = new IItemRuntimeData();
        }

        private void OnEnable()
        {
            Register();
        }

        public override bool IsUpgradable()
        {
            // There is no damage state to block an upgrade; the remedy only has to be below
            // MaxLevel and available.
            return _runtimeData.Level < _staticData.MaxLevel && _runtimeData.IsAvailable;
        }

        public override void Upgrade()
        {
            _runtimeData.Level++;
        }

        /// <summary>
        /// Like Item.Downgrade, the level stays at 1 or above, so
        /// GetInfluencesForCurrentLevel reads a valid index.
        /// </summary>
        public override void Downgrade()
        {
            if (_runtimeData.Level > 1)
            {
                _runtimeData.Level--;
            }
        }

        public override void Use()
        {
            // Using a remedy consumes it: it becomes unavailable and keeps its level.
            _runtimeData.IsAvailable = false;
        }

        public override void InitializeWithDefaultData()
        {
            base.InitializeWithDefaultData();

            // After the base replaces the runtime data, availability and level are copied from the
            // static data again.
            _runtimeData.IsAvailable = _staticData.IsAvailable;
            _runtimeData.Level = _staticData.Level;
        }

        public override void Remove()
        {
            _runtimeData.IsAvailable = false;
        }

        public override void Add()
        {
            // Only an unavailable remedy is reinitialized, which resets its level; an available
            // one keeps its state.
            if (!_runtimeData.IsAvailable) // If it's not available => new item
            {
                InitializeWithDefaultData();
            }

            _runtimeData.IsAvailable = true;
        }

        public InfluencesList GetInfluencesForCurrentLevel()
        {
            // Level 1 reads InfluencesLevel[0], and each entry lists the influences for that
            // level.
            return _staticData.InfluencesLevel[_runtimeData.Level - 1];
        }

        #region Save System

        public string Serialize()
        {
            return InnerSerialize();
        }

        protected virtual string InnerSerialize()
        {
            // Writes the serialized runtime fields; a subclass override can write different JSON.
            return JsonUtility.ToJson(_runtimeData);
        }

        public void Deserialize(string jsonData)
        {
            InnerDeserialize(jsonData);
        }

        protected virtual void InnerDeserialize(string jsonData)
        {
            // Overwrites the existing runtime object in place, so that object must already exist.
            JsonUtility.FromJsonOverwrite(jsonData, _runtimeData);
        }

        public void Register()
        {
            _saveEvent.RegisterListener(this);
        }

        public void Unregister()
        {
            _saveEvent.UnregisterListener(this);
        }

        public string ID
        {
            get { return Guid; }
        }

        public void ResetData()
        {
            InitializeWithDefaultData();
        }

        #endregion

    }

    [System.Serializable]
    public class Influence
    {
        [SerializeField]
        private CharacterNeed _need;
        [SerializeField]
        private float _value;

        public CharacterNeed Need
        {
            get { return _need; }
        }

        public float Value
        {
            get { return _value; }
        }
    }

    [System.Serializable]
    public class InfluencesList
    {
        [SerializeField]
        private List<Influence> _influences;

        public List<Influence> Influences
        {
            get { return _influences; }
        }
    }
}
