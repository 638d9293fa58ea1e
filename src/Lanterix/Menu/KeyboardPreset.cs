/*
 * Asset holding a string-to-string store as a serializable list that is searched linearly.
 * SetString keeps each key once by overwriting the first match or appending a new entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Menu
{
    [CreateAssetMenu(fileName = "Settings", menuName = "RGCore/Save System/KeyboardPreset")]
    public class KeyboardPreset : ScriptableObject
    {
        public List<StringKeyValue> StringKeyValueStore = new List<StringKeyValue>();

        public void SetString(string key, string value)
        {
            for (int i = 0; i < StringKeyValueStore.Count; i++)
            {
                // The == comparison is ordinal and case-sensitive.
                if (StringKeyValueStore[i].Key == key)
                {
                    StringKeyValueStore[i].Value = value;
                    return;
                }
            }
            StringKeyValueStore.Add(new StringKeyValue { Key = key, Value = value });
        }

        public bool HasKey(string key)
        {
            for (int i = 0; i < StringKeyValueStore.Count; i++)
            {
                if (StringKeyValueStore[i].Key == key)
                {
                    return true;
                }
            }
            // Lets callers tell a missing key apart from one stored with a null value, which
            // GetString cannot do.
            return false;
        }

        public string GetString(string key)
        {
            for (int i = 0; i < StringKeyValueStore.Count; i++)
            {
                if (StringKeyValueStore[i].Key == key)
                {
                    return StringKeyValueStore[i].Value;
                }
            }
            // Null means the key is absent, or that it was stored as null.
            return null;
        }
    }
}
