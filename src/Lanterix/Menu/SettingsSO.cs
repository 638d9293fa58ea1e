/*
 * Settings asset whose staticData holds the defaults set on the asset and whose runtimeData holds
 * the values used and saved while the game runs. The asset registers itself with its SaveEvent
 * when enabled. Serialize writes runtimeData as JSON, and Deserialize replaces it with a new
 * object filled from JSON. GameSettings carries volumes, gamma, language, keyboard map and account
 * fields, plus a string key-value store kept in a list.
 */
using System;
using System.Collections.Generic;
using RG.Core.Base;
using RG.Core.SaveSystem;
using UnityEngine;

namespace RG.Lanterix.Menu
{
    [CreateAssetMenu(fileName = "Settings", menuName = "RGCore/Save System/Settings")]
    public class SettingsSO : RGScriptableObject, ISaveable
    {
        public SaveEvent SaveEvent;
        [SerializeField] private string _id;
        /// <summary>
        /// ID returns the inherited Guid, not the serialized _id field.
        /// </summary>
        public string ID => Guid;

        public GameSettings staticData;

        public GameSettings runtimeData;
    
        public void ResetData()
        {
            // GameSettings is a class, so the defaults are copied through JSON into a separate
            // object. Later edits through runtimeData do not show in staticData.
            runtimeData = JsonUtility.FromJson<GameSettings>(JsonUtility.ToJson(staticData));
        }
        
        private void OnEnable()
        {
            // Registration depends on SaveEvent being assigned on the asset by the time it is
            // enabled.
            Register();
        }

        public void DefaultData()
        {
        }

        /// <summary>
        /// The JSON overwrites a freshly built object, so fields missing from it keep the class
        /// defaults, such as 0.5 volumes and the "default" keyboard map. The previous runtimeData
        /// is replaced, not merged.
        /// </summary>
        public void Deserialize(string jsonData)
        {
            GameSettings gameSettings = new GameSettings();
            JsonUtility.FromJsonOverwrite(jsonData, gameSettings);
            runtimeData = gameSettings;
        }

        public void Register()
        {
            SaveEvent.RegisterListener(this);
        }

        public string Serialize()
        {
            return JsonUtility.ToJson(runtimeData);
        }
        
        public void Unregister()
        {
            SaveEvent.UnregisterListener(this);
        }
    }

    [Serializable]
    public class GameSettings
    {
        public float gammaVal = 0;
        public float musicVolume = 0.5f;
        public float soundVolume = 0.5f;
        public float masterVolume = 0.5f;
        public string currentLanguage = string.Empty;        
    
        public string previousSteamLanguage = string.Empty;
        public string keyboardMap = "default";

        public string TWITTER_USER_ID;
        public string TWITTER_USER_SCREEN_NAME;
        public string TWITTER_USER_TOKEN;
        public string TWITTER_USER_TOKEN_SECRET;

        public List<StringKeyValue> StringKeyValueStore = new List<StringKeyValue>();

        /// <summary>
        /// Linear search by key. The first matching entry is updated, and otherwise a new one is
        /// appended, so keys stay unique as long as they are only added here.
        /// </summary>
        public void SetString(string key, string value)
        {
            for (int i = 0; i < StringKeyValueStore.Count; ++i)
            {
                if (StringKeyValueStore[i].Key == key)
                {
                    StringKeyValueStore[i].Value = value;
                    return;
                }
            }

            var temp = new StringKeyValue();
            temp.Key = key; temp.Value = value;
            StringKeyValueStore.Add(temp);
        }

        /// <summary>
        /// Lets callers tell a missing key apart from a stored null value, since GetString returns
        /// null in both cases.
        /// </summary>
        public bool HasKey(string key)
        {
            for (int i = 0; i < StringKeyValueStore.Count; ++i)
            {
                if (StringKeyValueStore[i].Key == key)
                {
                    return true;
                }
            }

            return false;
        }

        public string GetString(string key)
        {
            for (int i = 0; i < StringKeyValueStore.Count; ++i)
            {
                if (StringKeyValueStore[i].Key == key)
                {
                    return StringKeyValueStore[i].Value;
                }
            }

            // A missing key gives null, not an empty string.
            return null;
        }

        public void Save()
        {
            // Saves under the "settings" name and logs "done" when the completion callback runs.
            StorageDataManager.TheInstance.Save("settings"
            , () => Debug.Log("done"), null, true);
        }
    }

    [Serializable]
    public class StringKeyValue
    {
        public string Key;
        public string Value;
    }
}
