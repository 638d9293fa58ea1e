/*
 * Abstract singleton that looks up strings by key in LocalizationData and switches the current
 * language among the codes that data lists as supported. Subclasses decide where the data comes
 * from through the abstract Data property.
 */
using RG.Core.Base;
using RG.Core.Flow.Abstractions;
using RG.Core.Data.Abstractions;
using RG.Core.Data.Specialisations;

namespace RG.Core.Flow.Specialisations
{
    [System.Serializable]
    public abstract class LocalizationManager : RGMonoBehaviourSingleton<LocalizationManager>, IManager, IDataOwner<LocalizationData>
    {
        #region IDataOwner
        public abstract LocalizationData Data
        {
            protected get;
            set;
        }
        #endregion

        public string GetValue(string key)
        {
            return Data.GetValue(key);
        }

        public bool SetLanguage(string code)
        {
            // Exact, case-sensitive match. With supported codes "en" and "de", SetLanguage("de")
            // stores "de" and returns true, while "DE" logs an error and returns false without
            // changing the language.
            for(int i = 0; i < SupportedLanguages.Length; i++)
            {
                if(SupportedLanguages[i] == code)
                {
                    CurrentLanguageCode = code;
                    DebugManager.LogFormat("Changed language to {0}", code);
                    return true;
                }
            }

            DebugManager.LogErrorFormat("Language {0} is not supported.", this, code);
            return false;
        }              

        #region Properties
        protected string CurrentLanguageCode
        {
            get { return Data.CurrentLanguageCode; }
            set { Data.CurrentLanguageCode = value; }
        }

        public string[] SupportedLanguages
        {
            get { return Data.SupportedLanguages; }
        }
        #endregion

        public static string Localize(string key)
        {
            return TheInstance.GetValue(key);
        }

        public void ResetData()
        {
            Data.ResetData();
        }
    }
}
