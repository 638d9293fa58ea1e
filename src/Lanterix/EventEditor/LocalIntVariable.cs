/*
 * An int variable asset that is local to a LanterixEvent and saved as JSON through a SaveEvent,
 * with no Steam mirroring. It registers as a save listener when enabled, unless it is static, and
 * unregisters on destroy after the base class resets Value. The int goes through an IntWrapper
 * because JsonUtility needs an object with fields rather than a bare value.
 */
using RG.Core.SaveSystem;
using System;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Serializable]
    [CreateAssetMenu(fileName = "New Local Int Variable", menuName = "60 Lanterix!/Event Editor/Variables/Local/New int variable")]
    public class LocalIntVariable : Variable<int>, ISaveable
    {
        /// <summary>
        /// The owning event, reached through the LanterixEvent property.
        /// </summary>
        [SerializeField]
        private LanterixEvent _lanterixEvent;
        private const string LOCAL_INT_VAR_PREFIX = "LocalIntVar";
        private string _typeConnection = "Int";

        public override string TypeConnection { get => _typeConnection;}

        public override Type GetVariableType => typeof(int);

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
            IntWrapper intWrap = new IntWrapper { Value = Value };
            return JsonUtility.ToJson(intWrap);
        }

        public void Deserialize(string jsonData)
        {
            IntWrapper intWrap = JsonUtility.FromJson<IntWrapper>(jsonData);
            // Overwrites Value directly, so loading does not go through SetValue.
            Value = intWrap.Value;
        }

        public void Register()
        {
            // Static variables never register and so are not saved; a missing save event only logs
            // a message.
            if (!_isStatic)
            {
                if (_saveEvent)
                    _saveEvent.RegisterListener(this);
                else
                    Debug.Log(string.Format("Local int  variable {0} has not set Save Event", name));
            }
        }

        /// <summary>
        /// Removes the listener under the same conditions that Register used to add it.
        /// </summary>
        public void Unregister()
        {
            if (!_isStatic && _saveEvent)
                _saveEvent.UnregisterListener(this);
        }

        public string ID { get => Guid; }

        /// <summary>
        /// Restores the inspector value; the base OnDestroy does the same when the asset is
        /// destroyed.
        /// </summary>
        public void ResetData()
        {
            Value = _initialValue;
        }

        public override string GuidPrefix 
        {
            get => LOCAL_INT_VAR_PREFIX; }
    }
}
