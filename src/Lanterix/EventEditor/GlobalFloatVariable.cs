/*
 * A float variable asset for the event editor that can mirror its value to a Steam user stat and
 * is saved through a SaveEvent. Enabling the asset registers it as a save listener unless it is
 * static, and destroying it resets the value in the base class and then unregisters it. When a
 * Steam stat name is set, SetValue writes to Steam first and then to Value. On load, the saved
 * value and the Steam stat are reconciled so that the larger one ends up on both sides.
 */
using RG.Core.SaveSystem;
using System;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [CreateAssetMenu(fileName = "New Float Variable", menuName = "60 Lanterix!/Event Editor/Variables/Global/New float variable")]
    public class GlobalFloatVariable : Variable<float>, ISaveable
    {
        /// <summary>
        /// Name of the Steam user stat to mirror; when it is null, Steam is never called.
        /// </summary>
        [SerializeField]
        private string _steamVariableId;
        private const string GLOBAL_FLOAT_VAR_PREFIX = "GlobalFloatVar";
        private string _typeConnection = "Float";

        public override string TypeConnection { get => _typeConnection;}

        public override Type GetVariableType => typeof(float);

        public override object GetValue()
        {
            return Value;
        }

        public override void SetValue(object o)
        {
            // The (float) cast in SetStat runs first, so an argument that is not a boxed float
            // throws before either Steam or Value is written.
            if (_steamVariableId != null)
            {
                Steamworks.SteamUserStats.SetStat(_steamVariableId, (float)o);
                Steamworks.SteamUserStats.StoreStats();
            }

            Value = (float)o;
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
            // JsonUtility serializes objects rather than bare floats, so the value is wrapped in
            // an object with a Value field.
            FloatWrapper floatWrap = new FloatWrapper { Value = Value };
            return JsonUtility.ToJson(floatWrap);
        }

        public void Deserialize(string jsonData)
        {
            FloatWrapper floatWrap = JsonUtility.FromJson<FloatWrapper>(jsonData);
            Value = floatWrap.Value;

            if (_steamVariableId != null)
            {
                Steamworks.SteamUserStats.RequestCurrentStats();
                float steamStat = Value;
                Steamworks.SteamUserStats.GetStat(_steamVariableId, out steamStat);

                // If the two values differ, the larger one wins. For example, saved 3.0 and Steam
                // 5.0 leave Value at 5.0, while saved 7.0 and Steam 5.0 send 7.0 to Steam and
                // store it.
                if (!Mathf.Approximately(steamStat, Value))
                {
                    if (steamStat > Value)
                    {
                        Value = steamStat;
                    }
                    else
                    {
                        Steamworks.SteamUserStats.SetStat(_steamVariableId, Value);
                        Steamworks.SteamUserStats.StoreStats();
                    }
                } 

            }

        }

        public void Register()
        {
            // Static variables never join the save event, so that event neither saves nor loads
            // them.
            if (!_isStatic)
            {
                if (_saveEvent)
                    _saveEvent.RegisterListener(this);
                else
                    Debug.Log(string.Format("Global float variable {0} has not set Save Event", name));
            }
        }

        public void Unregister()
        {
            if (!_isStatic && _saveEvent)
                _saveEvent.UnregisterListener(this);
        }

        public string ID { get => Guid; }

        /// <summary>
        /// Assigns Value directly rather than going through SetValue, so a reset does not reach
        /// Steam.
        /// </summary>
        public void ResetData()
        {
            Value = _initialValue;
        }

        public override string GuidPrefix
        {
            get => GLOBAL_FLOAT_VAR_PREFIX;
        }
    }
}
