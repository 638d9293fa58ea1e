/*
 * A localized end-game text asset whose runtime value can differ from its default and is kept in
 * save data. The static part holds the default, and ResetToInitialState copies it into the runtime
 * part. While enabled, the asset is registered with its SaveEvent, which drives Serialize,
 * Deserialize and ResetData. Identity, equality and hashing all come from the base Guid.
 */
using RG.Core.Base;
using UnityEngine;
using I2.Loc;
using RG.Core;
using RG.Core.SaveSystem;
using RG.Lanterix.Common;
using RG.Lanterix.Survival;

namespace RG.Lanterix.Survival
{
    [CreateAssetMenu(fileName = "New Dynamic Text", menuName = "60 Lanterix!/End Game Editor/Dynamic End Game Text")]
    [System.Serializable]
    public class DynamicEndGameText : RGScriptableObject, ISaveable
    {
        [System.Serializable]
        public class StaticEndGameTextData
        {
            [SerializeField] private LocalizedString _defaultValue = null;
            public LocalizedString DefaultValue => _defaultValue;
        }

        [System.Serializable]
        public class RuntimeEndGameTextData
        {
            [SerializeField] private LocalizedString _runtimeValue;
            public LocalizedString RuntimeValue
            {
                get { return _runtimeValue; }
                set { _runtimeValue = value; }
            }
        }
        [SerializeField] private SaveEvent _saveEvent;
        public SaveEvent SaveEvent
        {
            get { return _saveEvent; }
            set { _saveEvent = value; }
        }

        [SerializeField] private StaticEndGameTextData _staticData = null;
        [SerializeField] private RuntimeEndGameTextData _runtimeData = null;

        public StaticEndGameTextData StaticData => _staticData;
        public RuntimeEndGameTextData RuntimeData => _runtimeData;

        public override string ToString() { return ID; }

        /// <summary>
        /// Two instances are equal when their Guid-based IDs match, and GetHashCode uses the same
        /// ID, so hashing stays consistent with equality.
        /// </summary>
        public override bool Equals(object other)
        {
            DynamicEndGameText textData = other as DynamicEndGameText;
            if (textData != null)
                return ID.Equals(textData.ID);
            else
                return false;
        }

        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }

        public void ResetToInitialState()
        {
            _runtimeData.RuntimeValue = _staticData.DefaultValue;
        }

        // Register / unregister to save manager:

        void OnEnable() { Register(); }
        /// <summary>
        /// Mirrors the registration done in OnEnable so a destroyed asset stops receiving save
        /// calls.
        /// </summary>
        void OnDestroy() { Unregister(); }

        public string Serialize()
        {
            // The runtime value is stored in the Term field of a LocalizedStringWrapper and
            // written as JSON.
            return JsonUtility.ToJson(new LocalizedStringWrapper() { Term = RuntimeData.RuntimeValue });
        }

        public void Deserialize(string jsonData)
        {
            LocalizedStringWrapper localizedString = JsonUtility.FromJson<LocalizedStringWrapper>(jsonData);
            // A null or empty term leaves the current runtime value in place. After a reset, that
            // keeps the default.
            if (!string.IsNullOrEmpty(localizedString.Term))
            {
                _runtimeData.RuntimeValue = localizedString.Term;
            }
        }

        public void Register()
        {
            // Uses UnityEngine.Object truthiness, so a destroyed SaveEvent counts as missing. The
            // asset is then only logged and does not take part in saving.
            if (SaveEvent)
                SaveEvent.RegisterListener(this);
            else
                Debug.Log($"DynamicEndGameText {this.name} has not connected Save Event");
        }

        public void Unregister()
        {
            if (SaveEvent)
                SaveEvent.UnregisterListener(this);
        }

        public string ID => Guid;
        public void ResetData()
        {
            ResetToInitialState();
        }
    }
}
