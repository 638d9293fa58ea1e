using UnityEngine;

namespace RG.Core.Data.Specialisations
{
    /// <summary>
    /// Terms with one value a supported language, in the order of SupportedLanguages, and the current
    /// language.
    /// </summary>
    public class LocalizationData : DataObject
    {
        #region Fields
        [SerializeField]
        private string[] _supportedLanguages = new string[0];
        [SerializeField]
        private Term[] _terms = new Term[0];
        private string _currentLanguageCode;
        #endregion

        /// <summary>
        /// A key with no term, or no value in the current language, comes back as it is.
        /// </summary>
        public string GetValue(string key)
        {
            int language = System.Array.IndexOf(_supportedLanguages, CurrentLanguageCode);

            for (int i = 0; i < _terms.Length; i++)
            {
                if (_terms[i].Key == key && language >= 0 && language < _terms[i].Values.Length)
                {
                    return _terms[i].Values[language];
                }
            }

            return key;
        }

        /// <summary>
        /// Back to the first supported language.
        /// </summary>
        public override void ResetData()
        {
            _currentLanguageCode = null;
        }

        #region Properties
        /// <summary>
        /// The first supported language until another is set.
        /// </summary>
        public string CurrentLanguageCode
        {
            get { return _currentLanguageCode ?? (_supportedLanguages.Length > 0 ? _supportedLanguages[0] : null); }
            set { _currentLanguageCode = value; }
        }

        public string[] SupportedLanguages
        {
            get { return _supportedLanguages; }
        }
        #endregion

        [System.Serializable]
        public struct Term
        {
            public string Key;
            public string[] Values;
        }
    }
}
