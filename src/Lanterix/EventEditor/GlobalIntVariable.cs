/*
 * An int variable asset for the event editor that can mirror its value to a Steam user stat and is
 * saved as JSON through a SaveEvent. The asset registers as a save listener when enabled, unless
 * it is static, and unregisters after the base class resets its value on destroy. When a Steam
 * stat name is set, SetValue writes to Steam before Value. Deserialize reconciles the loaded value
 * with Steam so that the higher count is kept on both sides.
 */
using RG.Core.SaveSystem;
using System;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [CreateAssetMenu(fileName = "New int variable", menuName = "60 Lanterix!/Event Editor/Variables/Global/New int variable")]
    public class GlobalIntVariable : Variable<int>, ISaveable
    {
        /// <summary>
        /// Name of the Steam user stat to mirror; when it is null, Steam is never called.
        /// </summary>
        [SerializeField]
        private string _steamVariableId;
        private const string GLOBAL_INT_VAR_PREFIX = "GlobalIntVar";
        private string _typeConnection = "Int";

        public override string TypeConnection { get => _typeConnection; }

        public override Type GetVariableType => typeof(int);

        public override object GetValue()
        {
            return Value;
        }

        public override void SetValue(object o)
        {
            // The (int) cast in SetStat runs first, so an argument that is not a boxed int throws
            // before either Steam or Value is written.
            if (_steamVariableId != null)
            {
                Steamworks.SteamUserStats.SetStat(_steamVariableId, (int)o);
                Steamworks.SteamUserStats.StoreStats();
            }

            Value = (int)o;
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
            // The int is wrapped because JsonUtility serializes objects rather than bare values.
            IntWrapper intWrap = new IntWrapper { Value = Value };
            return JsonUtility.ToJson(intWrap);
        }

        public void Deserialize(string jsonData)
        {
            IntWrapper intWrap = JsonUtility.FromJson<IntWrapper>(jsonData);
            Value = intWrap.Value;

            if (_steamVariableId != null)
            {
                Steamworks.SteamUserStats.RequestCurrentStats();
                int steamStat = Value;
                Steamworks.SteamUserStats.GetStat(_steamVariableId, out steamStat);

                // The ints are widened to float for this comparison. If they differ, the larger is
                // kept: saved 2 and Steam 4 give Value 4, while saved 9 and Steam 4 push 9 to
                // Steam and store it.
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
            // Static variables are never registered, so the save event neither saves nor loads
            // them.
            if (!_isStatic)
            {
                if (_saveEvent)
                    _saveEvent.RegisterListener(this);
                else
                    Debug.Log(string.Format("Global int  variable {0} has not set Save Event", name));
            }
        }

        public void Unregister()
        {
            if (!_isStatic && _saveEvent)
                _saveEvent.UnregisterListener(this);
        }

        public string ID { get => Guid; }

        /// <summary>
        /// Assigns Value directly, so resetting does not write to Steam.
        /// </summary>
        public void ResetData()
        {
            Value = _initialValue;
        }

        public override string GuidPrefix
        {
            get => GLOBAL_INT_VAR_PREFIX;
        }
    }
}
