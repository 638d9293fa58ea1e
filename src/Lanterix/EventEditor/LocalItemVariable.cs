/*
 * An item variable asset that is local to a LanterixEvent and stores an IItem, saved as the item's
 * ID string. On load, the ID is resolved back to an object by the save event's reference lookup
 * and cast to IItem. The asset registers with its save event when enabled, unless it is static,
 * and unregisters on destroy after the base class resets Value.
 */
using RG.Core.SaveSystem;
using RG.Lanterix.Common;
using RG.Lanterix.Survival;
using System;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Serializable]
    [CreateAssetMenu(fileName = "New Local Item Variable", menuName = "60 Lanterix!/Event Editor/Variables/Local/New item variable")]
    public class LocalItemVariable : Variable<IItem>, ISaveable
    {
        [SerializeField]
        private LanterixEvent _lanterixEvent;
        private const string LOCAL_ITEM_VAR_PREFIX = "LocalItemVar";
        private string _typeConnection = "Item";

        public override string TypeConnection { get => _typeConnection;}

        public override Type GetVariableType => typeof(IItem);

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

        /// <summary>
        /// Restores the inspector item; the base OnDestroy does the same when the asset is
        /// destroyed.
        /// </summary>
        public void ResetData()
        {
            Value = _initialValue;
        }

        public string Serialize()
        {
            // The cast to UnityEngine.Object makes the test use Unity's null check, so a destroyed
            // item counts as empty; an empty item is saved as an empty string.
            StringWrapper objectWrapper = new StringWrapper { Value = (UnityEngine.Object)Value != null ? Value.BaseStaticData.ItemId : string.Empty };
            return JsonUtility.ToJson(objectWrapper);
        }

        public void Deserialize(string jsonData)
        {
            StringWrapper objectWrapper = JsonUtility.FromJson<StringWrapper>(jsonData);

            // An empty saved ID keeps the current item. A non-empty one is looked up through the
            // save event, and the cast throws if the result is not an IItem.
            if (!string.IsNullOrEmpty(objectWrapper.Value))
                Value = (IItem)_saveEvent.GetReferenceObjectByID(objectWrapper.Value);
        }

        public void Register()
        {
            // Static variables never register and so are left out of saving.
            if (!_isStatic)
            {
                if (_saveEvent)
                    _saveEvent.RegisterListener(this);
                else
                    Debug.Log(string.Format("Local item variable {0} has not set Save Event", name));
            }
        }

        public void Unregister()
        {
            if (!_isStatic && _saveEvent)
                _saveEvent.UnregisterListener(this);
        }

        public string ID { get => Guid; }

        public override string GuidPrefix
        {
            get => LOCAL_ITEM_VAR_PREFIX;
        }


    }
}
