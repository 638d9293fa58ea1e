/*
 * Keeps three separate tables, so one key can hold a string, an int and a float at once.
 */
using System.Collections.Generic;

namespace RG.Core.Data
{
    /// <summary>
    /// String, int and float values by key, one table a type; a missing key reads as the type's default.
    /// </summary>
    [System.Serializable]
    public class VariableDictionary
    {
        #region Fields
        private Dictionary<string, string> _strings = new Dictionary<string, string>();
        private Dictionary<string, int> _ints = new Dictionary<string, int>();
        private Dictionary<string, float> _floats = new Dictionary<string, float>();
        #endregion

        /// <summary>
        /// Nothing here tells whether a key exists, so a stored null, 0 or 0f reads the same as a
        /// missing key; a null key throws ArgumentNullException.
        /// </summary>
        public string GetString(string key)
        {
            string value;
            _strings.TryGetValue(key, out value);
            return value;
        }

        public int GetInt(string key)
        {
            int value;
            _ints.TryGetValue(key, out value);
            return value;
        }

        public float GetFloat(string key)
        {
            float value;
            _floats.TryGetValue(key, out value);
            return value;
        }

        /// <summary>
        /// The indexer adds or overwrites, so setting an existing key replaces its value without
        /// error.
        /// </summary>
        public void SetString(string key, string value)
        {
            _strings[key] = value;
        }

        public void SetInt(string key, int value)
        {
            _ints[key] = value;
        }

        public void SetFloat(string key, float value)
        {
            _floats[key] = value;
        }
    }
}
