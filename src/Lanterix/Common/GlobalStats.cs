/*
 * Holds game-wide statistics in a scriptable object as two maps: integer counters, and string
 * lists that act as sets. InitDictionary builds both maps from a GlobalStatsList asset, with every
 * counter at 0 and every list empty. It runs on OnEnable, on ResetData and before Deserialize.
 * GetData reads either kind of stat and gives a list's size. AddData and AddDataToList change only
 * names that already exist. The object registers with a SaveEvent as an ISaveable and writes both
 * maps to one JSON list.
 */
using System;
using System.Collections.Generic;
using RG.Core.Base;
using RG.Core.SaveSystem;
using RG.Lanterix.Common;
using UnityEngine;

namespace RG.Lanterix.Common {
    [CreateAssetMenu(menuName = "60 Lanterix!/Goal Editor/New Tracks Global Data")]
    public class GlobalStats : RGScriptableObject, ISaveable {
        [SerializeField] private SaveEvent _saveEvent;
        /// <summary>
        /// Counter stats by name; each InitDictionary call replaces this with a new instance.
        /// </summary>
        private Dictionary<string, int> _globalsData;
        private Dictionary<string, List<string>> _globalDataLists;
        /// <summary>
        /// Template of stat names; when it is unassigned, both maps start empty and every Add call
        /// does nothing.
        /// </summary>
        [SerializeField] private GlobalStatsList _globalStats;

        private const string STAT_GLOBALY_PREFIX = "globaltStats";
        
        /// <summary>
        /// Returns data assigned to id. Returns 0 if stat doesn't exist.
        /// </summary>
        /// <param name="id">Stat ID</param>
        public int GetData(string id) {
            // Counters are checked first, so a name listed under both Variables and List reads as
            // the counter.
            if (_globalsData.ContainsKey(id)) {
                return _globalsData[id];
            }
            // A list stat reads as its number of distinct strings, so three unique ids give 3.
            if (_globalDataLists.ContainsKey(id)) {
                return _globalDataLists[id].Count;
            }
            Debug.LogWarning($"There is no key {id} in global statistics");
            return 0;
        }
        
        /// <summary>
        /// Adds value to stat. If stat is not list type and stat id exists.
        /// </summary>
        /// <param name="id">Stat ID</param>
        /// <param name="data">value to add</param>
        public void AddData(string id, int data) {
            // Unknown ids, including list-type ids, are ignored silently, so a misspelled id
            // records nothing.
            if (_globalsData.ContainsKey(id)) {
                _globalsData[id] += data;
            }
        }

        /// <summary>
        /// Adds string to list. Does not add if string already exist in list.
        /// </summary>
        public void AddDataToList(string id, string data) {
            // Unknown ids are ignored. The Contains check keeps each list a set under
            // case-sensitive string equality.
            if (_globalDataLists.ContainsKey(id) && !_globalDataLists[id].Contains(data)) {
                _globalDataLists[id].Add(data);
            }
        }

        private void InitDictionary() {
            _globalsData = new Dictionary<string, int>();
            _globalDataLists = new Dictionary<string, List<string>>();
            if (_globalStats != null) {
                for (int i = 0; i < _globalStats.Variables.Count; i++) {
                    // Dictionary.Add throws if the asset names the same counter twice, and the
                    // loop below does the same for a repeated list name.
                    _globalsData.Add(_globalStats.Variables[i], 0);
                }
                for (int i = 0; i < _globalStats.List.Count; i++) {
                    _globalDataLists.Add(_globalStats.List[i], new List<string>());
                }
            }
        }

        private void OnEnable() {
            InitDictionary();
            Register();
        }
        
        private void OnDestroy() {
            _globalsData.Clear();
            _globalDataLists.Clear();
            Unregister();
        }
    
        public string Serialize() {
            GlobalStatsWrapper wrapper = new GlobalStatsWrapper();
            wrapper.Data = new List<StatsWrapper>();
            // JsonUtility cannot serialize dictionaries, so both maps are flattened into one list
            // of entries tagged with IsList.
            foreach (KeyValuePair<string, int> kv in _globalsData) {
                StatsWrapper stat = new StatsWrapper {Key = kv.Key, Value = kv.Value, IsList = false};
                wrapper.Data.Add(stat);
            }
            foreach (KeyValuePair<string, List<string>> kv in _globalDataLists) {
                StatsWrapper stat = new StatsWrapper {Key = kv.Key, List = kv.Value, IsList = true};
                wrapper.Data.Add(stat);
            }
            return JsonUtility.ToJson(wrapper);
        }

        public void Deserialize(string jsonData) {
            _globalsData.Clear();
            _globalDataLists.Clear();
            // Starting from the template means configured stats missing from the save stay at 0 or
            // empty. Saved entries overwrite by key, and keys unknown to the template are added.
            InitDictionary();
            GlobalStatsWrapper wrapper = JsonUtility.FromJson<GlobalStatsWrapper>(jsonData);
            foreach (var statsWrapper in wrapper.Data) {
                if (statsWrapper.IsList) {
                    // The saved list object replaces the fresh empty list rather than being merged
                    // into it.
                    _globalDataLists[statsWrapper.Key] = statsWrapper.List;
                } else {
                    _globalsData[statsWrapper.Key] = statsWrapper.Value;
                }
            }
        }

        public void Register() {
            // Without a SaveEvent the stats still work in memory but are not registered for
            // saving, and only a log line reports this.
            if (_saveEvent) {
                _saveEvent.RegisterListener(this);
            } else {
                Debug.Log($"Globaly Stats {name} has not set SaveEvent");
            }
        }

        public void Unregister() {
            if (_saveEvent) {
                _saveEvent.UnregisterListener(this);
            }
        }
        
        /// <summary>
        /// The ISaveable ID is the Guid inherited from RGScriptableObject; GuidPrefix below
        /// supplies its prefix.
        /// </summary>
        public string ID => Guid;
        
		public void ResetData() {
			// Resets by building new maps from the template, so old values are dropped rather than
			// cleared in place.
			InitDictionary();
		}

		public override string GuidPrefix => STAT_GLOBALY_PREFIX;
    }
}
