// Stand-in for I2 Localization's LocalizationManager: languages, the current language, translations with {[PARAM]} replacement.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

namespace I2.Loc
{
    /// <summary>
    /// Reads one tab-separated terms file beside the application on first use, unlike I2
    /// Localization, whose language sources are assets. Translations are looked up source by source
    /// in the current language, and changing the language re-translates every active Localize. A
    /// missing file is reported once and never retried; it leaves no sources and no current
    /// language, and every lookup returns false.
    /// </summary>
    public static class LocalizationManager
    {
        /// <summary>The terms file, read from the application's base directory.</summary>
        public const string DataFileName = "I2Languages.tsv";

        private static readonly Regex ParamPattern = new Regex(@"\{\[(.*?)\]\}");
        private static LanguageData _language;
        private static bool _initialized;

        public static List<LanguageSourceData> Sources = new List<LanguageSourceData>();

        /// <summary>Asked in order for each {[PARAM]} of a translation; the first non-null answer replaces it.</summary>
        public static List<ILocalizationParamsManager> ParamManagers = new List<ILocalizationParamsManager>();

        /// <summary>Loads the terms file once and selects its first language.</summary>
        public static void InitializeIfNeeded()
        {
            if (_initialized)
            {
                return;
            }
            _initialized = true;
            string path = Path.Combine(AppContext.BaseDirectory, DataFileName);
            if (!File.Exists(path))
            {
                Debug.LogError("Localization file not found: " + path);
                return;
            }
            Sources.Add(LanguageSourceData.FromTsv(File.ReadAllText(path)));
            _language = Sources[0].mLanguages.Count > 0 ? Sources[0].mLanguages[0] : null;
        }

        /// <summary>Name of the current language; set by name or code (any case). An unknown language is ignored.</summary>
        public static string CurrentLanguage
        {
            get
            {
                InitializeIfNeeded();
                return _language?.Name;
            }
            set
            {
                InitializeIfNeeded();
                LanguageData language = FindLanguage(value);
                if (language == null)
                {
                    Debug.LogWarning("Language " + value + " is not supported.");
                    return;
                }
                if (language != _language)
                {
                    _language = language;
                    LocalizeAll(true);
                }
            }
        }

        public static string CurrentLanguageCode
        {
            get
            {
                InitializeIfNeeded();
                return _language?.Code;
            }
            set => CurrentLanguage = value;
        }

        /// <summary>The languages of all sources, without repeats; no language is disabled.</summary>
        public static List<string> GetAllLanguages(bool skipDisabled = true)
        {
            InitializeIfNeeded();
            var names = new List<string>();
            foreach (LanguageSourceData source in Sources)
            {
                foreach (LanguageData language in source.mLanguages)
                {
                    if (!names.Contains(language.Name))
                    {
                        names.Add(language.Name);
                    }
                }
            }
            return names;
        }

        /// <summary>The term's translation in the current language, parameters applied; false when it has none.</summary>
        public static bool TryGetTranslation(string term, out string translation)
        {
            translation = null;
            if (string.IsNullOrEmpty(term))
            {
                return false;
            }
            InitializeIfNeeded();
            foreach (LanguageSourceData source in Sources)
            {
                TermData data = source.GetTermData(term);
                int index = _language == null ? -1 : source.GetLanguageIndex(_language.Name);
                if (data != null && index >= 0 && !string.IsNullOrEmpty(data.Languages[index]))
                {
                    translation = data.Languages[index];
                    ApplyLocalizationParams(ref translation);
                    return true;
                }
            }
            return false;
        }


        public static void ApplyLocalizationParams(ref string translation)
        {
            if (translation == null || !translation.Contains("{["))
            {
                return;
            }
            translation = ParamPattern.Replace(translation, match =>
            {
                foreach (ILocalizationParamsManager manager in ParamManagers.ToArray())
                {
                    if (manager == null || manager is UnityEngine.Object unityObject && unityObject == null)
                    {
                        continue;
                    }
                    string value = manager.GetParameterValue(match.Groups[1].Value);
                    if (value != null)
                    {
                        return value;
                    }
                }
                return match.Value;
            });
        }

        /// <summary>Re-translates every active Localize component.</summary>
        public static void LocalizeAll(bool force = false)
        {
            foreach (Localize localize in UnityEngine.Object.FindObjectsOfType<Localize>())
            {
                localize.OnLocalize(force);
            }
        }

        private static LanguageData FindLanguage(string languageOrCode)
        {
            foreach (LanguageSourceData source in Sources)
            {
                int index = source.GetLanguageIndex(languageOrCode);
                if (index >= 0)
                {
                    return source.mLanguages[index];
                }
            }
            return null;
        }
    }
}
