/*
 * A float variable asset that is local to a LanterixEvent and saved as JSON through a SaveEvent,
 * with no Steam mirroring. It joins its save event as a listener when enabled, unless it is
 * static, and leaves it on destroy after the base class resets Value to the initial value. The
 * float goes through a FloatWrapper because JsonUtility serializes objects rather than bare
 * values.
 */
using RG.Core.SaveSystem;
using System;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Serializable]
    [CreateAssetMenu(fileName = "New Local Float Variable", menuName = "60 Lanterix!/Event Editor/Variables/Local/New float variable")]
    public class LocalFloatVariable : Variable<float>, ISaveable
    {
        /// <summary>
        /// The owning event, reached through the LanterixEvent property.
        /// </summary>
        [SerializeField]
        private LanterixEvent _lanterixEvent;

        private const string LOCAL_FLOAT_VAR_PREFIX = "LocalFloatVar";
        private string _typeConnection = "Float";

        public override string TypeConnection { get => _typeConnection;}

        public override Type GetVariableType => typeof(float);

        public LanterixEvent LanterixEvent { get => _lanterixEvent;}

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
            FloatWrapper floatWrap = new FloatWrapper { Value = Value };
            return JsonUtility.ToJson(floatWrap);
        }

        public void Deserialize(string jsonData)
        {
            FloatWrapper floatWrap = JsonUtility.FromJson<FloatWrapper>(jsonData);
            // Overwrites Value directly, so loading does not go through SetValue.
            Value = floatWrap.Value;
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
                    Debug.Log(string.Format("Local float variable {0} has not set Save Event", name));
            }
        }

        /// <summary>
        /// Same conditions as Register, so it only removes a listener that could have been added.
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
            get => LOCAL_FLOAT_VAR_PREFIX;
        }
    }
}
