/*
 * A global variable asset holding an untyped IList, exposed through the list connection type so it
 * matches list ports in the node editor. It registers with its SaveEvent when enabled, unless it
 * is static, and unregisters on destroy after the base class resets Value. On load, Value is
 * replaced by the list read from a ListWrapper. Resetting copies the initial list instead of
 * sharing it.
 */
using RG.Core.SaveSystem;
using RG.Lanterix.NodeEditor;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [CreateAssetMenu(fileName = "New List Variable", menuName = "60 Lanterix!/Event Editor/Variables/Global/New list variable")]
    public class GlobalListVariable : Variable<IList>, ISaveable
    {
        private const string GLOBAL_LIST_VAR_PREFIX = "GlobalListVar";
        /// <summary>
        /// Uses ListConnection.ID, the same connection type that the stats entry nodes use for
        /// their list outputs.
        /// </summary>
        private string _typeConnection = ListConnection.ID;

        public override string TypeConnection { get => _typeConnection;}

        public override object GetValue()
        {
            return Value;
        }

        public override Type GetVariableType => typeof(IList);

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
            ListWrapper objectWrapper = new ListWrapper();
            return JsonUtility.ToJson(objectWrapper);
        }

        public void Deserialize(string jsonData)
        {
            ListWrapper objectWrapper = JsonUtility.FromJson<ListWrapper>(jsonData);
            // Value becomes the wrapper's list object as it is, which replaces any list held
            // before.
            Value = objectWrapper.Value;
        }

        public void Register()
        {
            // Static variables never register, so the save event neither saves nor loads them.
            if (!_isStatic)
            {
                if (_saveEvent)
                    _saveEvent.RegisterListener(this);
                else
                    Debug.Log(string.Format("Global List variable {0} has not set Save Event", name));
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
            // Value takes a copy, so later edits to the list leave _initialValue as it is.
            Value = _initialValue?.Cast<object>().ToList();
        }

        public override string GuidPrefix
        {
            get => GLOBAL_LIST_VAR_PREFIX;
        }
    }
}
