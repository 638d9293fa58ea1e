using System;
using System.Collections.Generic;
using RG.Core.Base;
using RG.Core.SaveSystem;
using RG.Lanterix.EventEditor;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    /// <summary>
    /// Builds the ID lookup of every object a survival save refers to (events, characters, statuses,
    /// items, decks, destinations, threats, systems, resources, missions, goals, tags, visuals), keyed
    /// by the ID their savers write.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(menuName = "60 Lanterix!/New Survival Objects Reference List", fileName = "New Survival Objects Reference List")]
    public class SurvivalObjectsReferenceList : ObjectsReferenceList
    {
        private Dictionary<string, UnityEngine.Object> _objects;

        [SerializeField]
        private List<UnityEngine.Object> _references = new List<UnityEngine.Object>();

        public List<UnityEngine.Object> References { get => _references; set => _references = value; }

        private void OnEnable()
        {
            Build();
        }

        protected override void OnDestroy()
        {
            Destroy();
        }

        /// <summary>
        /// Null entries are skipped with a warning. For a duplicate ID the first entry wins and the
        /// later one is logged and not added.
        /// </summary>
        public override void Build()
        {
            _objects = new Dictionary<string, UnityEngine.Object>();
            for (int i = 0; i < _references.Count; i++)
            {
                if (_references[i] == null)
                {
                    Debug.LogWarning("Null object in " + name);
                    continue;
                }

                string id = GetSavedID(_references[i]);
                if (_objects.ContainsKey(id))
                {
                    Debug.LogError(string.Format("Duplicate ID. Object in dictionary: {0}.", _objects[id].name));
                    continue;
                }

                _objects.Add(id, _references[i]);
            }
        }

        public override void Destroy()
        {
            if (_objects != null)
            {
                _objects.Clear();
            }
        }

        /// <summary>
        /// Throws for an unknown ID rather than returning null, so a save that refers to an object
        /// missing from the list stops the load.
        /// </summary>
        public override UnityEngine.Object GetReferenceObjectByGUID(string id)
        {
            if (_objects.ContainsKey(id))
            {
                return _objects[id];
            }

            throw new Exception(string.Format("There is no {0} in dictionary", id));
        }

        /// <summary>
        /// Items are saved by their item id, event tags by "etag_" and their name, statuses, needs
        /// and ship systems by Id; the other saveables by their save ID, the rest by Guid.
        /// </summary>
        private static string GetSavedID(UnityEngine.Object reference)
        {
            if (reference is IItem item)
            {
                return item.BaseStaticData.ItemId;
            }
            if (reference is EventTag)
            {
                return "etag_" + reference.name;
            }
            if (reference is CharacterProperty property)
            {
                return property.Id;
            }
            if (reference is ShipSystem system)
            {
                return system.Id;
            }
            if (reference is Resource resource)
            {
                return resource.ID;
            }
            if (reference is ISaveable saveable)
            {
                return saveable.ID;
            }
            return reference is RGScriptableObject asset ? asset.Guid : reference.name;
        }
    }
}
