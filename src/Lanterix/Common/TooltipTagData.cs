/*
 * Shared asset holding every known tag, a starting filter set and the current filter set, and
 * broadcasting changes to registered callbacks. Controllers register in Awake and recheck whether
 * any of their own tags is filtered whenever they are notified. The add and remove methods notify
 * only when the list actually changes, while ResetTags and ClearTags always notify.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Common
{
    /// <summary>
    /// Scriptable Object storing all tags in the project and current filtered tags for tooltips.
    /// </summary>
    [CreateAssetMenu(fileName = "New Tooltip Tag Data" , menuName = "60 Lanterix!/Tooltips/New Tooltip Tag Data")]
    public class TooltipTagData : ScriptableObject
    {
        #region DELEGATE

        /// <summary>
        /// The callback takes no parameters, so listeners read CurrentFilteredTags themselves.
        /// </summary>
        public delegate void OnTagDataChanged();

        #endregion

        #region PRIVATE FIELDS

        /// <summary>
        /// Callbacks run in registration order. A method registered twice runs twice, and each
        /// Unregister call removes only its first occurrence.
        /// </summary>
        [SerializeField]
        private List<OnTagDataChanged> listeners = new List<OnTagDataChanged>();

        [SerializeField]
        private List<TooltipTag> _allTags = new List<TooltipTag>();

        /// <summary>
        /// ResetTags copies this set into the current filter.
        /// </summary>
        [SerializeField]
        private List<TooltipTag> _startingFilteredTags = new List<TooltipTag>();

        [SerializeField]
        [Tooltip("Tooltips marked with these tags will not be displayed")]
        private List<TooltipTag> _currentFilteredTags = new List<TooltipTag>();
        
        #endregion

        #region METHODS

        public void TagDataChanged()
        {
            // Listeners are invoked synchronously after the list has changed, so they see the
            // updated filter.
            for(int i = 0; i < listeners.Count; i++)
            {
                listeners[i].Invoke();
            }
        }

        #endregion

        #region PROPERTIES
        public List<TooltipTag> CurrentFilteredTags => _currentFilteredTags;
        public List<TooltipTag> AllTags => _allTags;
        #endregion

        #region PUBLIC METHODS

        public void Register(OnTagDataChanged method)
        {
            listeners.Add(method);
        }

        public void Unregister(OnTagDataChanged method)
        {
            listeners.Remove(method);
        }

        /// <summary>
        /// Resolves the id through _allTags. An unknown id is ignored, and an already filtered tag
        /// causes no notification.
        /// </summary>
        public void AddTag(string tagId)
        {
            TooltipTag tag = GetTagById(tagId);
            if(tag != null)
            {
                if(!_currentFilteredTags.Contains(tag))
                {
                    _currentFilteredTags.Add(tag);
                    TagDataChanged();
                }
            }
        }

        /// <summary>
        /// A null tag or one already in the filter is ignored without notifying.
        /// </summary>
        public void AddTag(TooltipTag tag)
        {
            if(tag != null)
            {
                if(!_currentFilteredTags.Contains(tag))
                {
                    _currentFilteredTags.Add(tag);
                    TagDataChanged();
                }
            }
        }

        /// <summary>
        /// An unknown id, or a tag that is not currently filtered, is ignored without notifying.
        /// </summary>
        public void RemoveTag(string tagId)
        {
            TooltipTag tag = GetTagById(tagId);
            if(tag != null)
            {
                if(_currentFilteredTags.Contains(tag))
                {
                    _currentFilteredTags.Remove(tag);
                    TagDataChanged();
                }
            }
        }

        public void RemoveTag(TooltipTag tag)
        {
            if(tag != null)
            {
                if(_currentFilteredTags.Contains(tag))
                {
                    _currentFilteredTags.Remove(tag);
                    TagDataChanged();
                }
            }
        }

        public void ResetTags()
        {
            // Replaces the current filter with the starting set, keeping any duplicates that set
            // contains.
            _currentFilteredTags.Clear();
            _currentFilteredTags.AddRange(_startingFilteredTags);
            TagDataChanged();
        }

        public void ClearTags()
        {
            // Empties the filter so no tag blocks any tooltip, and notifies even when the filter
            // was already empty.
            _currentFilteredTags.Clear();
            TagDataChanged();
        }

        /// <summary>
        /// Linear search comparing the id with each tag's Guid-based Id, returning the first match
        /// or null.
        /// </summary>
        public TooltipTag GetTagById(string tagId)
        {
            for(int i = 0; i < _allTags.Count; i++)
            {
                if(tagId == _allTags[i].Id)
                {
                    return _allTags[i];
                }
            }

            return null;
        }
        #endregion
    }
}
