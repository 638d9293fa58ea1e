/*
 * A character variable asset that is local to a LanterixEvent and stores a Character, saved as the
 * character's ID string. Deserialize turns that ID back into an object through the save event's
 * reference lookup and casts it to Character. The asset registers with its save event when
 * enabled, unless it is static, and unregisters on destroy after the base class resets Value.
 */
using RG.Core.SaveSystem;
using RG.Lanterix.Common;
using RG.Lanterix.Survival;
using System;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Serializable]
    [CreateAssetMenu(fileName = "New Local Character Variable", menuName = "60 Lanterix!/Event Editor/Variables/Local/New character variable")]
    public class LocalCharacterVariable : Variable<Character>, ISaveable
    {
        [SerializeField]
        private LanterixEvent _lanterixEvent;
        private const string LOCAL_CHAR_VAR_PREFIX = "LocalCharacterVar";
        private string _typeConnection = "Character";

        public override string TypeConnection { get => _typeConnection;}

        public override Type GetVariableType => typeof(Character);

        public LanterixEvent LanterixEvent { get => _lanterixEvent; }

        public override object GetValue()
        {
            return Value;
        }
        
        void OnEnable()
        {
            Register();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Unregister();
        }

        public string Serialize()
        {
            // Saves Character.ID, or an empty string when no character is set, so the save file
            // holds a reference rather than the character's data.
            StringWrapper objectWrapper = new StringWrapper { Value = Value != null ? Value.ID : string.Empty };
            return JsonUtility.ToJson(objectWrapper);
        }

        public void Deserialize(string jsonData)
        {
            StringWrapper objectWrapper = JsonUtility.FromJson<StringWrapper>(jsonData);

            // An empty saved ID leaves Value unchanged. A non-empty one is resolved by the save
            // event, and the cast throws if the object found is not a Character.
            if (!string.IsNullOrEmpty(objectWrapper.Value))
                Value = (Character)_saveEvent.GetReferenceObjectByID(objectWrapper.Value);
        }

        public void Register()
        {
            // Static variables are never registered and are therefore not saved; a missing save
            // event is only logged.
            if (!_isStatic)
            {
                if (_saveEvent)
                    _saveEvent.RegisterListener(this);
                else
                    Debug.Log(string.Format("Local character variable {0} has not set Save Event", name));
            }
        }

        /// <summary>
        /// Unregisters only where Register could have registered.
        /// </summary>
        public void Unregister()
        {
            if (!_isStatic && _saveEvent)
                _saveEvent.UnregisterListener(this);
        }

        public string ID { get => Guid; }

        public void ResetData()
        {
            Value = _initialValue;
        }

        public override string GuidPrefix
        {
            get => LOCAL_CHAR_VAR_PREFIX;
        }
    }
}
