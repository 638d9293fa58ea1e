/*
 * A global variable asset holding an item, saved as the item's ID string through a SaveEvent. On
 * load, the ID is turned back into an object by the save event's reference lookup and cast to
 * IItem. The asset registers as a save listener when enabled, unless it is static, and unregisters
 * on destroy after the base class resets Value.
 */
using RG.Core.SaveSystem;
using RG.Lanterix.Common;
using RG.Lanterix.Survival;
using System;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [CreateAssetMenu(fileName = "New Item Variable", menuName = "60 Lanterix!/Event Editor/Variables/Global/New item variable")]
    public class GlobalItemVariable : Variable<IItem>, ISaveable
    {
        private const string GLOBAL_ITEM_VAR_PREFIX = "GlobalItemVar";
        private string _typeConnection = "Item";

        public override string TypeConnection { get => _typeConnection;}

        public override Type GetVariableType => typeof(IItem);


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
            // The cast to UnityEngine.Object makes the test use Unity's null check, so a destroyed
            // item counts as empty; an empty item is saved as an empty string.
            StringWrapper objectWrapper = new StringWrapper { Value = (UnityEngine.Object)Value != null ? Value.BaseStaticData.ItemId : string.Empty };
            return JsonUtility.ToJson(objectWrapper);
        }

        public void Deserialize(string jsonData)
        {
            StringWrapper objectWrapper = JsonUtility.FromJson<StringWrapper>(jsonData);

            // An empty saved ID leaves Value as it is rather than clearing it; a non-empty one is
            // resolved by the save event, and the cast throws if the object found is not an IItem.
            if (!string.IsNullOrEmpty(objectWrapper.Value))
                Value = (IItem)_saveEvent.GetReferenceObjectByID(objectWrapper.Value);
        }


        public void Register()
        {
            // Static variables are skipped and are not saved; a missing save event is only logged.
            if (!_isStatic)
            {
                if (_saveEvent)
                    _saveEvent.RegisterListener(this);
                else
                    Debug.Log(string.Format("Global item variable {0} has not set Save Event", name));
            }
        }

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
            get => GLOBAL_ITEM_VAR_PREFIX;
        }
    }
}
