/*
 * Holds the name of a sound event that runtime code may change, together with a default to reset
 * to, and makes that name part of saved games. The slot registers with its assigned SaveEvent when
 * enabled and unregisters when destroyed; the save system then calls Serialize and Deserialize,
 * which wrap the current name in a StringWrapper JSON object. ToString, Equals and GetHashCode all
 * use the Guid-based ID, so two slot references are equal exactly when their IDs match.
 */
using System;
using RG.Core.Base;
using RG.Core.SaveSystem;
using UnityEngine;

namespace RG.Lanterix.Common
{
    [CreateAssetMenu(fileName = "New SoundSlot", menuName = "60 Lanterix!/Sound Slot")]
    public class SoundSlot : RGScriptableObject, ISaveable
    {
        #region Fields
        [Tooltip("Event to which data will be save and load"), SerializeField]
        private SaveEvent _saveEvent;
        [Tooltip("This is the value the SoundEventName will be set to each time this object is reset."), SerializeField]
        private string _defaultSoundEventName;
        [Tooltip("This will be used to play back a sound. Can be overriden in runtime by node."), SerializeField]
        private string _soundEventName;

        [HideInInspector, SerializeField]
        private string _id;

        private const string SOUND_SLOT_PREFIX = "soundSlot";
        #endregion
        
        #region Properties
        public SaveEvent SaveEvent { get => _saveEvent; set => _saveEvent = value; }
        public string DefaultSoundEventName { get { return _defaultSoundEventName; } }
        public string SoundEventName { get { return _soundEventName; } set { _soundEventName = value; } }
        #endregion
        
        #region Methods
        /// <summary>
        /// Does the same as ResetData below.
        /// </summary>
        public void ResetToDefaultState()
        {
            _soundEventName = _defaultSoundEventName;
        }

        public override string ToString()
        {
            return ID;
        }

        public override bool Equals(object other)
        {
            SoundSlot otherSoundSlot = other as SoundSlot;
            if (otherSoundSlot != null)
            {
                // Equality goes by ID rather than by reference, and it matches GetHashCode, so
                // slots behave consistently as dictionary keys.
                return ID.Equals(otherSoundSlot.ID);
            }

            return false;
        }

        void OnEnable()
        {
            Register();
        }

        void OnDestroy()
        {
            Unregister();
        }
        
        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }

        public string Serialize()
        {
            StringWrapper sw = new StringWrapper() { Value = _soundEventName };
            // Only the current name is saved; the default comes from the asset itself.
            return JsonUtility.ToJson(sw);
        }

        public void Deserialize(string jsonData)
        {
            StringWrapper sw = JsonUtility.FromJson<StringWrapper>(jsonData);
            // Whatever value was saved overwrites the current name, including an empty one.
            _soundEventName = sw.Value;
        }

        public void Register()
        {
            if (_saveEvent)
            {
                _saveEvent.RegisterListener(this);
            }
            else
            {
                // A slot without a SaveEvent is only logged; it still plays sounds, but its name
                // is not part of saves.
                Debug.Log(string.Format("Sound slot {0} has not set Save Event", name));
            }
        }
        
        public void Unregister()
        {
            if (_saveEvent)
            {
                _saveEvent.UnregisterListener(this);
            }
        }
        #endregion

        #region Interface implementation

        /// <summary>
        /// Unique id used by SaveManager to differentiate if this Data is save data of this class
        /// </summary>
        public string ID
        {
            get { return Guid; }
        }

        /// <summary>
        /// Resets node data to starting value.
        /// </summary>
        public void ResetData()
        {
            _soundEventName = _defaultSoundEventName;
        }
        
        #endregion
        
        public override string GuidPrefix => SOUND_SLOT_PREFIX;
    }
}
