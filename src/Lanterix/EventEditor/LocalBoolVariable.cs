/*
 * A bool variable asset that is local to a LanterixEvent and is saved as JSON through a SaveEvent.
 * It registers as a save listener when enabled, unless it is static, and unregisters on destroy
 * after the base class has reset Value to the initial value. Serialize and Deserialize pass the
 * value through a BoolWrapper, because JsonUtility works on objects rather than bare values.
 */
using RG.Core.SaveSystem;
using System;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Serializable]
    [CreateAssetMenu(fileName = "New Local Bool Variable", menuName = "60 Lanterix!/Event Editor/Variables/Local/New bool variable")]
    public class LocalBoolVariable : Variable<bool>, ISaveable
    {
        /// <summary>
        /// The owning event, reached through the LanterixEvent property.
        /// </summary>
        [SerializeField]
        private LanterixEvent _lanterixEvent;
        private const string LOCAL_BOOL_VAR_PREFIX = "LocalBoolVar";
        private string _typeConnection = "Bool";

        public override string TypeConnection { get => _typeConnection;}

        public override Type GetVariableType => typeof(bool);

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
            BoolWrapper boolWrap = new BoolWrapper { Value = Value };
            return JsonUtility.ToJson(boolWrap);
        }

        public void Deserialize(string jsonData)
        {
            BoolWrapper boolWrap = JsonUtility.FromJson<BoolWrapper>(jsonData);
            // Overwrites Value directly rather than through SetValue, so any SetValue override in
            // the base chain does not run on load.
            Value = boolWrap.Value;
        }

        public void Register()
        {
            // Static variables are never registered and so are left out of saving; a missing save
            // event is only logged.
            if (!_isStatic)
            {
                if (_saveEvent)
                    _saveEvent.RegisterListener(this);
                else
                    Debug.Log(string.Format("Local bool variable {0} has not set Save Event", name));
            }
        }

        /// <summary>
        /// Mirrors Register, so a static variable or one without a save event is never
        /// unregistered.
        /// </summary>
        public void Unregister()
        {
            if (!_isStatic && _saveEvent)
                _saveEvent.UnregisterListener(this);
        }

        public string ID { get => Guid; }

        /// <summary>
        /// Restores the value set in the inspector.
        /// </summary>
        public void ResetData()
        {
            Value = _initialValue;
        }

        public override string GuidPrefix 
        {
            get => LOCAL_BOOL_VAR_PREFIX; 
        }
    }
}
