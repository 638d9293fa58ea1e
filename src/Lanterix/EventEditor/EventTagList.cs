/*
 * Saveable set of EventTag assets. AddTag and RemoveTag keep entries unique, and any real change
 * raises a dirty flag that stays set until SetAsClean is called. The asset registers with its
 * SaveEvent when enabled and unregisters on destroy, so the save system can call Serialize,
 * Deserialize and ResetData on it. Tags are saved by name with an "etag_" prefix and restored by
 * resolving each stored string through the SaveEvent.
 */
using System.Collections.Generic;
using I2.Loc;
using RG.Core.Base;
using RG.Core.SaveSystem;
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [CreateAssetMenu(fileName = "NewEventTagList", menuName = "60 Lanterix!/Event Editor/New Event Tag List")]
    public class EventTagList : RGScriptableObject, ISaveable
    {
        #region CONSTANTS
        private const string EVENT_TAG_LIST_GUID_PREFIX = "tagList";
        #endregion
        
        #region SERIALIZED_FIELDS
        [SerializeField]
        private SaveEvent _saveEvent;
        
        [Tooltip("Check if the list have to clear on reset game")]
        [SerializeField] 
        private bool _clearOnEnable;

        [HideInInspector]
        [SerializeField] 
        private bool _isDirty;
        
        [SerializeField]
        private List<EventTag> _eventTags;
        #endregion

        #region PROPERTIES
        public bool IsDirty => _isDirty;
        public List<EventTag> EventTags => _eventTags;
        #endregion

        #region PUBLIC_METHODS

        /// <summary>
        /// Adding a tag that is already present changes nothing and leaves the dirty flag as it
        /// was. Removing an absent tag behaves the same way.
        /// </summary>
        public void AddTag(EventTag tag)
        {
            if (!_eventTags.Contains(tag))
            {
                _eventTags.Add(tag);
                _isDirty = true;
            }
        }
        
        public void RemoveTag(EventTag tag)
        {
            if (_eventTags.Contains(tag))
            {
                _eventTags.Remove(tag);
                _isDirty = true;
            }
        }

        /// <summary>
        /// Clearing an already empty list does not mark the list dirty.
        /// </summary>
        public void ClearTagList()
        {
            if (_eventTags.Count > 0)
            {
                _eventTags.Clear();
                _isDirty = true;
            }
        }

        public bool IsTagOnList(EventTag tag)
        {
            return _eventTags.Contains(tag);
        }

        public void SetAsClean()
        {
            _isDirty = false;
        }

        private void OnEnable()
        {
            Register();
        }

        private void OnDestroy()
        {
            Unregister();
        }
        #endregion
        
        
        #region ISAVEABLE
        public string Serialize()
        {
            StringListWrapper wrapper = new StringListWrapper();
            wrapper.List = new List<string>();

            for (int i = 0; i < _eventTags.Count; i++)
            {
                // Each entry is "etag_" plus the tag asset's name. For example, a tag asset named
                // Storm is written as "etag_Storm".
                wrapper.List.Add("etag_" + _eventTags[i].name);
            }

            return JsonUtility.ToJson(wrapper);
        }

        /// <summary>
        /// Resolved tags are appended to the current list without clearing it first and without a
        /// duplicate check. The dirty flag is set even when the stored list is empty.
        /// </summary>
        public void Deserialize(string jsonData)
        {
            StringListWrapper wrapper = JsonUtility.FromJson<StringListWrapper>(jsonData);
            for (int i = 0; i < wrapper.List.Count; i++)
            {
                _eventTags.Add((EventTag)_saveEvent.GetReferenceObjectByID(wrapper.List[i]));
            }

            _isDirty = true;
        }

        public void Register()
        {
            if (_saveEvent != null)
            {
                _saveEvent.RegisterListener(this);
            }
        }

        public void Unregister()
        {
            if (_saveEvent != null)
            {
                _saveEvent.UnregisterListener(this);
            }
        }

        public string ID
        {
            get { return Guid; }
        }

        /// <summary>
        /// Resetting the game empties the list through ClearTagList, so that method's dirty rule
        /// applies.
        /// </summary>
        public void ResetData()
        {
            ClearTagList();
        }

        public override string GuidPrefix
        {
            get { return EVENT_TAG_LIST_GUID_PREFIX; }
        }
        #endregion
    }
}
