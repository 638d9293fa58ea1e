/*
 * Expedition destination asset split into authored static data and runtime dynamic data.
 * Initialize, also used by ResetData, copies the enabled and visited flags and the threat and item
 * arrays from the static side into the dynamic side. Later changes go to the dynamic side only. It
 * registers with its save event on enable and saves the dynamic state as JSON, storing threats and
 * items as IDs that Deserialize turns back into objects through the same save event.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using RG.Core.Base;
using RG.Core.SaveSystem;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    [Serializable]
    [CreateAssetMenu(fileName = "New Expedition Destination", menuName = "60 Lanterix!/Event Editor/Planets/New Expedition Destination")]
    public class ExpeditionDestination : RGScriptableObject, ISaveable
    {
        [SerializeField] private SaveEvent _saveEvent;
        
        [SerializeField] private ExpeditionDestinationStaticData _staticData = new ExpeditionDestinationStaticData();
        [SerializeField] private ExpeditionDestinationDynamicData _dynamicData = new ExpeditionDestinationDynamicData();

        public SaveEvent SaveEvent
        {
            get => _saveEvent;
            set => _saveEvent = value;
        }
        private void OnEnable()
        {
            Register();
        }

        private void OnDestroy()
        {
            Unregister();
        }

        public void Initialize()
        {
            // New lists are built so runtime changes to threats or items leave the static arrays
            // unchanged; the elements themselves are the same objects.
            _dynamicData.Enabled = _staticData.Enabled;
            _dynamicData.Threats = new List<ExpeditionThreat>();
            _dynamicData.Items = new List<IItem>();
            // Visited also starts from the authored flag, so a destination can begin already
            // visited.
            _dynamicData.Visited = _staticData.Visited;

            for (int i = 0; i < _staticData.Threats.Length; i++)
            {
                _dynamicData.Threats.Add(_staticData.Threats[i]);
            }

            for (int i = 0; i < _staticData.ItemsToFind.Length; i++)
            {
                _dynamicData.Items.Add(_staticData.ItemsToFind[i]);
            }
        }

        /// <summary>
        /// Name, Description, Event, RequiredSystemLevel, the sprite and the resources below always
        /// come from static data, while Enabled and Threats read the dynamic side.
        /// </summary>
        public ExpeditionDestinationStaticData StaticData
        {
            get { return _staticData; }
        }

        public LocalizedString Name
        {
            get { return _staticData.Name; }
        }

        public LocalizedString Description
        {
            get { return _staticData.Description; }
        }

        public bool Enabled
        {
            get { return _dynamicData.Enabled; }
        }

        public RG.Lanterix.EventEditor.ExpeditionEvent Event
        {
            get { return _staticData.Event; }
        }

        public int RequiredSystemLevel
        {
            get { return _staticData.RequiredSystemLevel; }
        }

        public Sprite DestinationSprite
        {
            get { return _staticData.DestinationSprite; }
        }

        public Resource[] ResourcesToFind
        {
            get { return _staticData.ResourcesToFind; }
        }

        /// <summary>
        /// The setter replaces the whole runtime list, so later Serialize calls write the new
        /// list's IDs.
        /// </summary>
        public List<ExpeditionThreat> Threats
        {
            get { return _dynamicData.Threats; }
            set { _dynamicData.Threats = value; }
        }

        public void SetEnabled(bool enabled)
        {
            // Only the runtime flag changes; Initialize or ResetData brings back the static value.
            _dynamicData.Enabled = enabled;
        }

        public string Serialize()
        {
            ExpeditionDestinationWrapper wrapper = new ExpeditionDestinationWrapper()
            {
                Enabled = _dynamicData.Enabled,
                Visited = _dynamicData.Visited,
                Threats = new List<string>(),
                Items = new List<string>()
            };

            // Threats are written by their ID and items by BaseStaticData.ItemId; Deserialize
            // resolves both through GetReferenceObjectByID.
            for (int i = 0; i < _dynamicData.Threats.Count; i++)
            {
                wrapper.Threats.Add(_dynamicData.Threats[i].ID);
            }

            for (int i = 0; i < _dynamicData.Items.Count; i++)
            {
                wrapper.Items.Add(_dynamicData.Items[i].BaseStaticData.ItemId);
            }
            
            return JsonUtility.ToJson(wrapper);
        }

        public void Deserialize(string jsonData)
        {
            ExpeditionDestinationWrapper wrapper = JsonUtility.FromJson<ExpeditionDestinationWrapper>(jsonData);
            _dynamicData.Enabled = wrapper.Enabled;
            _dynamicData.Visited = wrapper.Visited;
            // Threats are cleared before rebuilding, so a load replaces the runtime list rather
            // than extending it.
            _dynamicData.Threats.Clear();
            
            for (int i = 0; i < wrapper.Threats.Count; i++)
            {
                // Each resolved object is cast to ExpeditionThreat; a non-null object of another
                // type throws.
                _dynamicData.Threats.Add((ExpeditionThreat)_saveEvent.GetReferenceObjectByID(wrapper.Threats[i]));
            }

            // Items are rebuilt only when the save event's SaveVersion is above 1; for version 1
            // or lower the current Items list is kept as it is.
            if (_saveEvent.SaveVersion > 1)
            {
                _dynamicData.Items.Clear();
                for (int i = 0; i < wrapper.Items.Count; i++)
                {
                    _dynamicData.Items.Add(
                        (IItem) _saveEvent.GetReferenceObjectByID(wrapper.Items[i]));
                }
            }

            // The same JSON is then also applied onto the dynamic data object through JsonUtility,
            // which sets only the fields whose serialized names appear in the JSON.
            JsonUtility.FromJsonOverwrite(jsonData, _dynamicData);
        }

        public void Register()
        {
            // Unity's object truth test is false both for an unassigned reference and for a
            // destroyed save event asset; such a destination is only logged.
            if (_saveEvent)
            {
                _saveEvent.RegisterListener(this);
            }
            else
            {
                Debug.Log(string.Format("Expedition destination {0} has not set SaveEvent", ID));
            }
        }

        public void Unregister()
        {
            if (_saveEvent)
            {
                _saveEvent.UnregisterListener(this);
            }
        }

        public string ID => Guid;

        public ExpeditionDestinationDynamicData DynamicData => _dynamicData;

        public void ResetData()
        {
            // A reset goes back to the authored static values rather than clearing them.
            Initialize();
        }
    }

    /// <summary>
    /// Authored values: Enabled, Visited, threats and items seed the dynamic data in Initialize,
    /// and the other fields are exposed read-only.
    /// </summary>
    [Serializable]
    public class ExpeditionDestinationStaticData
    {
        [SerializeField, Tooltip("Unique id.")] private string _id;
        [SerializeField, Tooltip("Name of the destination.")] private LocalizedString _name;
        [SerializeField, Tooltip("Description of the destination.")] private LocalizedString _description;
        [SerializeField, Tooltip("Items that have a chance to be found during this expedition.")] private IItem[] _itemsToFind;
        [SerializeField, Tooltip("Resources that have a chance to be found during this expedition.")] private Resource[] _resourcesToFind;
        [SerializeField, Tooltip("Threats that have a chance to be found during this expedition.")] private ExpeditionThreat[] _threats;
        [SerializeField, Tooltip("How many clocks should be displayed when this point is chosen as a destination.")] private int _amountOfClocks;
        [SerializeField, Tooltip("This Sprite will be used for displaying image in UI for this destination in summary part.")] private Sprite _destinationSprite;
        [SerializeField, Tooltip("Event that will be invoked when Player sends the Expedition to this point.")] private RG.Lanterix.EventEditor.ExpeditionEvent _event;
        [SerializeField, Tooltip("Should this point be enabled on start. (Overrides RequiredSystemLevel)")] private bool _enabled;
        [SerializeField, Tooltip("Minimum level of the Expedition System that is required to have this destination enabled.")] private int _requiredSystemLevel;
        [SerializeField, Tooltip("Was this point already visited?")] private bool _visited;
        
        public string Id => _id;
        public LocalizedString Name => _name;
        public LocalizedString Description => _description;
        public bool Enabled => _enabled;
        public RG.Lanterix.EventEditor.ExpeditionEvent Event => _event;
        public int RequiredSystemLevel => _requiredSystemLevel;
        public Sprite DestinationSprite => _destinationSprite;
        public Resource[] ResourcesToFind => _resourcesToFind;
        public IItem[] ItemsToFind => _itemsToFind;
        public ExpeditionThreat[] Threats => _threats;
        public int AmountOfClocks => _amountOfClocks;
        public bool Visited => _visited;
    }

    /// <summary>
    /// Runtime state, written to saves by Serialize; the lists are set by Initialize and can be
    /// replaced through the setters.
    /// </summary>
    [Serializable]
    public class ExpeditionDestinationDynamicData
    {
        [SerializeField]
        private bool _enabled;
        [SerializeField, Tooltip("Threats that have a chance to be found during this expedition.")] 
        private List<ExpeditionThreat> _threats;
        [SerializeField]
        private List<IItem> _items;
        [SerializeField]
        private bool _visited;

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public List<ExpeditionThreat> Threats
        {
            get { return _threats; }
            set { _threats = value; }
        }

        public bool Visited
        {
            get { return _visited; }
            set { _visited = value; }
        }

        public List<IItem> Items
        {
            get { return _items; }
            set { _items = value; }
        }
    }
}
