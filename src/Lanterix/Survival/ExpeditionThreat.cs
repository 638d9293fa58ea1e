/*
 * Defines an expedition threat asset whose only saved state is its runtime Enabled flag. OnEnable
 * registers the asset with its SaveEvent. Serialize then wraps the flag in a BoolWrapper as JSON,
 * and Deserialize reads it back. ResetData rebuilds the runtime data from the design-time default
 * in the static data.
 */
using System;
using RG.Core.Base;
using RG.Core.SaveSystem;
using RG.Lanterix.EventEditor;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    [CreateAssetMenu(menuName = "60 Lanterix!/Event Editor/Planets/New Threat")]
    public class ExpeditionThreat : RGScriptableObject, ISaveable
    {
        /// <summary>
        /// Optional; Register only logs a message when it is unset.
        /// </summary>
        [Tooltip("Event to which data will be save and load")]
        [SerializeField]
        private SaveEvent _saveEvent;

        [SerializeField]
        [Tooltip("Static, design time data.")]
        private ExpeditionThreatStaticData _staticData;

        [SerializeField]
        [Tooltip("Runtime data that will be modified in game.")]
        private ExpeditionThreatRuntimeData _runtimeData;


        /// <summary>
        /// SaveEvent getter and setter
        /// </summary>
        public SaveEvent SaveEvent
        {
            get => _saveEvent;
            set => _saveEvent = value;
        }

        public ExpeditionThreatStaticData StaticData { get => _staticData; }
        public ExpeditionThreatRuntimeData RuntimeData { get => _runtimeData; }


        private void OnEnable()
        {
            Register();
        }

        /// <summary>
        /// Return the data that needs to be serialize
        /// </summary>
        /// <returns></returns>
        public string Serialize()
        {
            // JsonUtility serializes objects rather than bare primitives, so the flag is wrapped.
            BoolWrapper wrapper = new BoolWrapper();
            wrapper.Value = _runtimeData.Enabled;

            return JsonUtility.ToJson(wrapper);
        }

        public void Deserialize(string jsonData)
        {
            // The JSON must have the same shape that Serialize produces.
            BoolWrapper wrapper = JsonUtility.FromJson<BoolWrapper>(jsonData);
            _runtimeData.Enabled = wrapper.Value;
        }

        /// <summary>
        /// Register this to listen on the event so I can save and load
        /// </summary>
        public void Register()
        {
            // Uses Unity's object truth test, so a destroyed SaveEvent counts as unset.
            if (_saveEvent)
            {
                _saveEvent.RegisterListener(this);
            }
            else
            {
                Debug.Log(string.Format("Expedition Threat {0} has not set Save Event", name));
            }
        }

        /// <summary>
        /// Unregister this so it is not listen on the event
        /// </summary>
        public void Unregister()
        {
            if (_saveEvent)
            {
                _saveEvent.UnregisterListener(this);
            }
        }

        /// <summary>
        /// Uses the Guid inherited from the base class as the save identifier.
        /// </summary>
        public string ID { get => Guid; }

        /// <summary>
        /// Replaces the runtime data with a new instance and copies only the design-time Enabled
        /// value into it.
        /// </summary>
        public void ResetData()
        {
            _runtimeData = new ExpeditionThreatRuntimeData();
            _runtimeData.Enabled = _staticData.Enabled;
        }
    }


    [Serializable]
    public class ExpeditionThreatStaticData
    {
        [SerializeField]
        string _id;

        [SerializeField]
        [Tooltip("Icon of the threat.")]
        Sprite _icon;

        [SerializeField]
        [Tooltip("Term for name of the threat.")]
        I2.Loc.LocalizedString _name;

        [SerializeField]
        [Tooltip("Term for description of the threat.")]
        I2.Loc.LocalizedString _description;

        /// <summary>
        /// Starting value that ResetData copies into the runtime data.
        /// </summary>
        [SerializeField]
        [Tooltip("Is threat enabled at the beggining.")]
        bool _enabled = true;


        public Sprite Icon { get => _icon; }
        public I2.Loc.LocalizedString Name { get => _name; }
        public I2.Loc.LocalizedString Description { get => _description; }
        public bool Enabled { get => _enabled; }
        public string Id { get => _id; }
    }
}
